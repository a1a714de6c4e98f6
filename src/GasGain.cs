/*
 * Randomly shows a tappable gas bomb. Once the timer passes the stored interval, each frame has a
 * 10% chance to show it, and it hides after 1.2 seconds. A touch ray that hits a collider named
 * "GasBomb" within 20 units hides it early and sends "GasGain" to the player.
 */
using UnityEngine;

public class GasGain : MonoBehaviour {

	private float timer;
	private float dispTimer;  // 表示時間
	private bool onDisp;
	
	private Touch touch;
	private Vector3 touchPos;
	
	public Camera viewCamera;
	public GameObject player;
	
	public int gasbomb;
	
	void Awake () {
		
		
	}
	
	void Start () {
		
		player = GameObject.FindGameObjectWithTag("Player");
		
		renderer.enabled = false;
		collider.enabled = false;
		
		// Seconds before spawn chances begin; 0 makes Update return at once.
		gasbomb = Crypt.GetInt("StoryGasBomb",30);
	}
	
	// Update is called once per frame
	void Update () {
		
		
		if(gasbomb == 0){
			return;
		}	
		
		// This also counts while the bomb is shown, so after hiding, the next wait already
		// includes up to 1.2 seconds of display.
		timer += Time.deltaTime;
		
		
		// 出現条件
		if(onDisp == false){
			if(timer > gasbomb){
				if(Random.Range(0, 100) < 10){
					renderer.enabled = true;
					collider.enabled = true;
					timer = 0;
					onDisp = true;
					
				}
			}
		}
		
		// 出現状態
		else{
			// 表示時間加算
			dispTimer += Time.deltaTime;
			
			// ガスボム消去
			if(dispTimer > 1.2f){
				dispTimer = 0;
				renderer.enabled = false;	
				collider.enabled = false;	
				onDisp = false;
			}
			
			// タップされたら
			if(Input.touchCount == 1){
				touch = Input.touches[0];
				touchPos = viewCamera.ScreenToWorldPoint(touch.position);
			
				// 指が触れたとき
				if(touch.phase == TouchPhase.Began){
					Ray ray = viewCamera.ScreenPointToRay(touch.position);
					RaycastHit hit;
					if(Physics.Raycast(ray.origin,ray.direction,out hit,20)){
						Debug.Log(hit.collider.name);
						
						
						// ガスボムに当たったら消えて加算
						if(hit.collider.name == "GasBomb"){
							dispTimer = 0;
							renderer.enabled = false;	
							collider.enabled = false;	
							onDisp = false;
							player.SendMessage("GasGain");
						}
					}
				}
			}
		}
				
	}
}
