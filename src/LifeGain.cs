/*
 * Shows a tappable pickup at random intervals in modes 0, 1, 3 and 6 and hides it after a short
 * display window. A single touch whose ray hits the collider named "Imo" hides it early and sends
 * "LifeGain" to the Player-tagged object. In any other mode it stays hidden for good.
 */
using UnityEngine;

public class LifeGain : MonoBehaviour {
	private float timer;
	private float dispTimer;
	private bool onDisp;
	public Camera viewCamera;
	public GameObject player;
	Touch touch;
	Vector3 touchPos;
	public int mode;
	void Awake() {
	}
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		mode = PlayerPrefs.GetInt("Mode");
		// Starts hidden with its collider off, so it can be neither seen nor hit until Update
		// shows it.
		renderer.enabled=false;
		collider.enabled=false;
	}
	void Update () {
		if(mode==0||mode==1||mode==3||mode==6){
			if(!onDisp) {
				timer += Time.deltaTime;
				if(mode==0||mode==6){
					// Random.Range on ints excludes 100, so this is a 10% chance per frame once 20
					// seconds have built up. At 60 frames a second it usually appears within a few
					// frames.
					if(timer>20&&Random.Range(0,100)<10) {
						renderer.enabled=true;
						collider.enabled=true;
						timer=0;
						onDisp=true;
					}
				}else if(mode==1||mode==3){
					if(timer>30&&Random.Range(0,100)<10) {
						renderer.enabled=true;
						collider.enabled=true;
						timer=0;
						onDisp=true;
					}
				}
			}else {
				// timer is frozen while the pickup is shown, so each appearance starts a fresh 20
				// or 30 second wait.
				dispTimer += Time.deltaTime;
				if(mode==0||mode==6){
					if(dispTimer > 1.2f) {
						dispTimer=0;
						renderer.enabled=false;
						collider.enabled=false;
						onDisp=false;
					}
				}else if(mode==1||mode==3){
					if(dispTimer > 1) {
						dispTimer=0;
						renderer.enabled=false;
						collider.enabled=false;
						onDisp=false;
					}
				}
				if( Input.touchCount == 1 ) {
					touch = Input.touches[0];
					touchPos = viewCamera.ScreenToWorldPoint(touch.position);
					if (touch.phase == TouchPhase.Began) {
						Ray ray = viewCamera.ScreenPointToRay(touch.position);
						RaycastHit hit = new RaycastHit();
						// The ray reaches at most 20 units from the camera.
						if (Physics.Raycast(ray.origin, ray.direction, out hit, 20)){
							Debug.Log(hit.collider.name);
							if(hit.collider.name=="Imo") {
								dispTimer=0;
								renderer.enabled=false;
								collider.enabled=false;
								onDisp=false;
								player.SendMessage("LifeGain");
							}
						}
					}
				}
			}
		}
	}
}
