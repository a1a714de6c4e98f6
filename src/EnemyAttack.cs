/*
 * Forwards an Attack message to the parent object when a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	void OnTriggerEnter (Collider c){
		if(c.tag == "Player"){
			transform.parent.SendMessage("Attack");
		}
	}
}
