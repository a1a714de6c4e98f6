/*
 * Counts fever stars. Each CountStar call shows the next of five stars, and the fifth one triggers
 * StartFever on the Player-tagged object and hides and resets all five.
 */
using UnityEngine;

public class FeverStar : MonoBehaviour {
	public GameObject[] star; 
	public int currentStar;
	public GameObject player;
	
	public int mode;
	
	// Use this for initialization
	void Start () {
		currentStar = 0;
		player = GameObject.FindGameObjectWithTag("Player");
		mode = PlayerPrefs.GetInt("Mode");
	}
	
	void CountStar(){
		// Mode 6 never counts stars. Mode 5 counts only once the Crypt value StoryFever is
		// non-zero, and a missing value counts as 0.
		if(mode == 6){
			return;
		}
		if(mode == 5 && Crypt.GetInt("StoryFever", 0)==0){
			return;
		}
		
		if(currentStar < 5){
			star[currentStar].renderer.enabled = true;
			currentStar ++;
		}
		// This check runs after the increment, so the call that reveals star index 4 also starts
		// the fever.
		if(currentStar == 5){
			OnFever();
		}
	}
	
	void OnFever(){
		player.SendMessage("StartFever");
		for (int i=0; i<5; i++){
			star[i].renderer.enabled = false;
		}
		currentStar = 0;
	}
}
