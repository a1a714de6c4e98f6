/*
 * Randomly shows a tappable star. After 15 hidden seconds, each frame has a 20% chance to show it,
 * and it hides after 3 seconds. A touch ray that hits a collider named "Star" within 20 units
 * hides it early and sends "CountStar" to starMng.
 */
using UnityEngine;

public class GetStar : MonoBehaviour {

	private float timer;
	private float dispTimer;  // 表示時間
	private bool onDisp;
	
	private Touch touch;
	private Vector3 touchPos;
	
	public Camera viewCamera;
	public GameObject starMng;
	
	void Awake () {
		
		
	}
	
	void Start () {
		renderer.enabled = false;
		collider.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// 出現条件
		if(onDisp == false){
			// Counts only while hidden, so each wait starts from zero after the star is displayed.
			timer += Time.deltaTime;
			if(timer > 15){
				// This is rolled every frame: at 60 fps it expects about 5 frames, under 0.1
				// seconds past the 15.
				if(Random.Range(0, 100) < 20){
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
			
			// スター消去
			if(dispTimer > 3){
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
						
						
						// スターに当たったら消えて加算
						if(hit.collider.name == "Star"){
							dispTimer = 0;
							renderer.enabled = false;	
							collider.enabled = false;	
							onDisp = false;
							starMng.SendMessage("CountStar");
						}
					}
				}
			}
		}
				
	}
}
