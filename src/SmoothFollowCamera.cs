/*
 * Follows the Player-tagged object along x only, staying 100 units behind it, and zooms by the
 * player's height.
 */
using UnityEngine;

//カメラを画面に追加し，プレイヤーに連動して動かすScript
public class SmoothFollowCamera : MonoBehaviour {

	public GameObject target;
	
	private float currentvelocity;
	private float speedX = 900.0f;
	private Vector3 startPos;
	private tk2dCamera tkCamera;

	void Awake(){
		tkCamera = GetComponent<tk2dCamera>();
	}

	void Start () {
		target = GameObject.FindGameObjectWithTag("Player");
	}

	void LateUpdate() {
		if (target.rigidbody.velocity.x > 1000.0f) {
			// Above 1000 units/s the camera moves at the player's speed minus 10 so it keeps pace;
			// otherwise it moves at 900.
			speedX = target.rigidbody.velocity.x - 10;
		} else {
			speedX = 900.0f;
		}
		
		if (target.transform.position.y < 800.0f) {
			// Example: y = 300 gives 1.3 − 0.3 = 1.0. At y of 800 or more, the zoom is left
			// unchanged.
			tkCamera.ZoomFactor = 1.3f - target.transform.position.y/1000.0f;			
		}
		
		transform.position = Vector3.MoveTowards (transform.position, new Vector3 (target.transform.position.x-100, transform.position.y, transform.position.z), Time.deltaTime*speedX);
	}
}
