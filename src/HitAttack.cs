/*
 * Relays trigger hits on a collider named "WeakPoint" to its parent, sending "HitDamage" or
 * "HitDamageFever" by this object's name.
 */
using UnityEngine;

public class HitAttack : MonoBehaviour {

	void Start () {
	
	}
	
	void OnTriggerEnter(Collider c){
		if (c.name == "WeakPoint"){
			if(this.name == "AttackCollider"){
				c.transform.parent.SendMessage("HitDamage");
			}
			else if(this.name == "SpecialAttackCollider"){
				c.transform.parent.SendMessage("HitDamageFever");
			}
		}	
	}
}
