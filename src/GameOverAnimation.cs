/*
 * Plays the game-over sequence frame by frame from flags and timers. A hand slides right until x
 * 400 and carries the player with it; 0.1 seconds later a black panel slides in to x 480 and is
 * pinned there. In Mode 3 the sequence then hands off through SelectLevelupModeWithoutCheck.
 * Otherwise, after another 0.5 seconds, the result panel is moved into view and the BGM and ads
 * start.
 */
using UnityEngine;

public class GameOverAnimation : MonoBehaviour {
	
	public GameObject face;
	public GameObject hand;
	public GameObject bust;
	public GameObject black;
	public GameObject stomach;
	public GameObject player;
	public GameObject result;
	
	public GameObject AdIcon;
	public GameObject AdWebVewTop;
	public GameObject AdBottom;
	
	float speed = 3000f;
	float speed2 = 4000f;
	float timer;
	float timer2;
	
	bool onBlackOut = false;
	bool onFadeOut = false;
	
	bool onPlayClip = false;
	bool onPlayBGM = false;
	
	public AudioClip voiceSE;
	public AudioClip killSE;
	public AudioClip bgm;
	
	public GameObject AdFull;
	
	// Use this for initialization
	void Start () {
		audio.PlayOneShot(voiceSE);
		onPlayClip = false;
		onPlayBGM = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(hand.transform.position.x < 400f) {
			hand.transform.position += Vector3.right * Time.deltaTime * speed;
				
		}
		else {
			player.transform.position = new Vector3(
				hand.transform.position.x,
				hand.transform.position.y,
				player.transform.position.z);
				
			onBlackOut = true;
			timer += Time.deltaTime;
			
			// The flag plays the kill sound only once, although this branch runs on every later
			// frame.
			if(!onPlayClip) {
				onPlayClip = true;
				audio.PlayOneShot(killSE);
			}
				
		}
		
		if(onBlackOut && timer > 0.1) {
			if(black.transform.position.x < 480f) {
				black.transform.position += Vector3.right * Time.deltaTime * speed2;
			}
			else {
				
				black.transform.position = new Vector3(490f,480f,-30f); 
				onFadeOut = true;
				onBlackOut = false;
				timer = 0f;
				
			}
		}
		
		if(onFadeOut) {
			
			if(PlayerPrefs.GetInt("Mode", 1) == 3) {
				SendMessage("SelectLevelupModeWithoutCheck");
				onFadeOut = false;
				return;
			}
			
			timer2 += Time.deltaTime;
			
			if(timer2 > 0.5) {
				result.transform.position = new Vector3(320f,480f,-40f); 
				timer2 = 0;
					
				onFadeOut = false;
				
				// onPlayBGM keeps the BGM and ads to a single showing even if this stage is
				// reached again.
				if(!onPlayBGM) {
					
					audio.PlayOneShot(bgm);
					onPlayBGM = true;
					
					AdIcon.SetActive(true);
					AdWebVewTop.SetActive(true);
					AdBottom.SetActive(true);
					
					AdFull.SendMessage("Display");
				}
			}
			
		}
		
	}
}
