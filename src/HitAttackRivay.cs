/*
 * Relays weak-point hits like HitAttack; normal attacks also throw the parent body rightward.
 */
using UnityEngine;

public class HitAttackRivay : MonoBehaviour {
	
	public GameObject parent;
	public Vector3 hitVelocity;

	void Start () {
	
	}
	
	void OnTriggerEnter(Collider c){
		if (c.name == "WeakPoint"){
			if(this.name == "AttackCollider"){
				c.transform.parent.SendMessage("HitDamage");
				
				hitVelocity = parent.rigidbody.velocity;
				
				// Turns gravity off and adds 3000 on x; from x 0 one hit reaches 3000, past the
				// 1000 limit that blocks further boosts.
				if(parent.rigidbody.velocity.x < 1000){
					parent.rigidbody.useGravity = false; 
					parent.rigidbody.velocity += Vector3.right * 3000;
				}
			}
			else if(this.name == "SpecialAttackCollider"){
				c.transform.parent.SendMessage("HitDamageFever");
			}
		}	
	}
}
