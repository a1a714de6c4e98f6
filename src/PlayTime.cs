/*
 * Runs a countdown from a story-mode time limit and tells the game manager when it reaches zero.
 * Start picks the limit from saved settings and turns the object off if there is none. Each Update
 * adds frame time to playtime and shows what is left as seconds and hundredths. Under ten seconds
 * the text turns red and pulses.
 */
using UnityEngine;

public class PlayTime : MonoBehaviour {
	public float playtime;
	public int playtime_sec;

	public GameManagerStory manager;

	//text
	public Vector3 def_scale;
	public tk2dTextMesh sectxt;
	public tk2dTextMesh msectxt;

	public float maxtime;
	private int checkDiffTime;
	// Use this for initialization
	void Start () {
		// If both keys are nonzero, the survival limit is read second and wins.
		int time_attack = Crypt.GetInt("StoryTimeAttack",0);
		if(time_attack!=0){
			maxtime = time_attack;
		}
		int time_surv = Crypt.GetInt("StoryTimeSurvival",0);
		if(time_surv!=0){
			maxtime = time_surv;
		}
		if(maxtime==0){
			gameObject.SetActive(false);
			return;
		}
		def_scale = transform.localScale;
	}

	void Story(){
		Crypt.SetInt("StoryPlayTime",0);
	}

	// Update is called once per frame
	void Update () {
		playtime += Time.deltaTime;
		float rest = maxtime - playtime;
		rest = rest<0 ? 0 : rest;

		// For example, rest 7.456 gives sec 7, so the text shows "7." and "45".
		int sec = Mathf.FloorToInt(rest);
		sectxt.text = sec.ToString() + ".";
		sectxt.Commit();
		msectxt.text = Mathf.FloorToInt((rest-sec)*100).ToString("00");
		msectxt.Commit();

		if(sec < 10){
			setColor(new Color(1,0,0,1));
			// checkDiffTime makes the 1.5x pulse happen once per new second. MoveTowards then
			// shrinks the text back at 8 units per second.
			if(checkDiffTime != sec){
				checkDiffTime = sec;
				transform.localScale *= 1.5f;
			}
			if(transform.localScale != def_scale){
				transform.localScale = Vector3.MoveTowards(transform.localScale,def_scale,Time.deltaTime*8);
			}
		}

		if(rest == 0){
			manager.StoryPlayTime = playtime;
			manager.checkGameStatus();
		}
	}

	public void setColor(Color c){
		Debug.Log("adfasdfsadfsdfsadfsfsadfdsa");
		sectxt.color = c;
		sectxt.Commit();
		msectxt.color = c;
		msectxt.Commit();
	}
}
