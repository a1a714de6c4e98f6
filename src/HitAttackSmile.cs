/*
 * Relays weak-point hits like HitAttack; normal attacks also push the parent body up and right.
 */
using UnityEngine;

public class HitAttackSmile : MonoBehaviour {

	public GameObject parent;
	public Vector3 hitVelocity;

	void Start () {
	
	}
	
	void OnTriggerEnter(Collider c){
		if (c.name == "WeakPoint"){
			if(this.name == "AttackCollider"){
				c.transform.parent.SendMessage("HitDamage");
				
				hitVelocity = parent.rigidbody.velocity;
				
				// Turns gravity off and adds (300, 100, 0); from x 0, hits raise x to 300, 600,
				// 900, 1200, then this check stops boosting.
				if(parent.rigidbody.velocity.x < 1000){
					parent.rigidbody.useGravity = false; 
					parent.rigidbody.velocity += (Vector3.up + Vector3.right * 3) * 100;
				}
			}
			else if(this.name == "SpecialAttackCollider"){
				c.transform.parent.SendMessage("HitDamageFever");
			}
		}	
	}
	
	
}
