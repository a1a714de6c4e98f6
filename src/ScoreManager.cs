/*
 * Counts defeated enemies for one run, shows the count on the tk2dTextMesh on the same object, and
 * turns score thresholds into unlocks or a run end. Normal kills arrive through ApplyScore and
 * fever kills through ApplyScoreFever. OnFever resets the fever tally, and GameOver or
 * CommitScoreOnlyLVUPMode store the result. Mode, character and mission flags are read from
 * PlayerPrefs and Crypt. The mission and smile coroutines slow time, show a banner and then leave
 * the scene. OnDestroy resets a mission still in the challenge state when the run ends below its
 * threshold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//敵をたおした数の管理，UI表示を行うScript
public class ScoreManager : MonoBehaviour {

	//それぞれのScriptからは，ApplyScoreによってScoreManager(このScript)に伝達される

	public int score;		//敵をたおした数のカウント
	public int myScore;		//自己ベスト記録
	/// <summary>
	/// Fever ends when feverCount goes above this value, so the default of 24 ends it on the 25th
	/// fever kill. Start raises it to 49 for Rivay and 34 for Hanji.
	/// </summary>
	public int FeverGiantCount = 24;
	public int feverCount;	//フィーバーモード中に敵をたおした数
	/// <summary>
	/// Modes 4 and 5 are also handled below. Mode 4 ends the run at a kill target, and mode 5
	/// forwards every score to GameManagerStory.
	/// </summary>
	public int mode;		//通常0，hard=1,EX=2 lvupモード=3
	
	public GameObject star;	//星生成条件判定スクリプト
	public GameObject player;//プレイヤー 動的に割り当てられる

	public GameObject MissionComplete;
	public GameObject MissionCompleteMessage;
	public GameObject MainCamera;
	public GameObject SmileComplete;

	private tk2dTextMesh textMesh;
	/// <summary>
	/// Keeps CompleteSmile from being started again on each kill after the mode 4 target is passed.
	/// </summary>
	private bool isCompleteSmile;
	
	private int MustDownCountForMikasaMission = 100;//ミカサ解放条件数
	private int MustDownCountForAniMission = 150;//アニ解放条件数
	/// <summary>
	/// Kill count that finishes a mode 4 run.
	/// </summary>
	private int MustDownCountForSmile = 100;
	
	void Awake(){
		// Cached in Awake so that every scoring message can update the display.
		textMesh = GetComponent<tk2dTextMesh> ();
	}

	//ゲーム画面スタート時
	void Start () {
		score = 0;
		// Read once at scene start; every mode branch in this class depends on it.
		mode = PlayerPrefs.GetInt("Mode");
		player = GameObject.FindGameObjectWithTag("Player");
		if(PlayerPrefs.GetString("Char") == "Rivay") {
			FeverGiantCount = 49;
		}
		if(PlayerPrefs.GetString("Char") == "Hanji") {
			FeverGiantCount = 34;
		}
	}

	//ScoreManagerに伝達される 通常時
	private void ApplyScore(string titanName) {
		score++;
		if (mode == 1 || mode == 2 || mode == 3) {
			// In modes 1 to 3, a titan whose name starts with Giant2 counts 3 in total (1 here
			// plus 2).
			if (titanName.StartsWith("Giant2")) score += 2;
		}
		
		textMesh.text = score.ToString();
		// Commit rebuilds the text mesh; the new text does not show until it runs.
		textMesh.Commit();

		// Mode 4 returns here, so the star check and mission checks never run in that mode.
		if (mode == 4) {
			if (score >= MustDownCountForSmile && !isCompleteSmile) {
				isCompleteSmile = true;
				StartCoroutine(CompleteSmile());
			}
			return;
		}

		// Only normal kills notify the star object; ApplyScoreFever has no such call.
		star.SendMessage("CountStar");

		// StartCoroutine runs the coroutine up to its first yield before returning. That sets the
		// flag to complete at once, so later kills fail this check and do not start it again.
		if (PlayerPrefs.GetString("mikasaMission") == "challenge" && mode == 1 && score >= MustDownCountForMikasaMission) {
			StartCoroutine(CompleteMikasaMission());
		}
		// The Ani flag is kept through Crypt, while the Mikasa flag uses plain PlayerPrefs. Its
		// coroutine likewise changes the flag before its first yield.
		if (Crypt.GetString("aniMission") == "challenge" && mode == 1 && score >= MustDownCountForAniMission) {
			StartCoroutine(CompleteAniMission());
		}
		if (mode == 5) {
			// The story manager is looked up on the MainCamera-tagged object on every kill.
			GameManagerStory story = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameManagerStory>();
			story.StoryScore = score;
			story.checkGameStatus();
		}
	}
	private IEnumerator CompleteMikasaMission() {
		while(true) {
			
			MainCamera.audio.Stop();
			
			PlayerPrefs.SetString("mikasaMission","complete");
			Time.timeScale = 0.1f;
			// WaitForSeconds uses scaled time. At a time scale of 0.1, waiting 0.1 × 0.5 = 0.05
			// game seconds takes 0.5 real seconds, and the later 0.3-second wait takes 3 real
			// seconds.
			yield return new WaitForSeconds(Time.timeScale * 0.5f);
			
			MissionComplete.SetActive(true);
			MissionComplete.audio.Play();
			
			MissionCompleteMessage.GetComponent<tk2dSprite>().SetSprite("解禁ミカサ");
			
			yield return new WaitForSeconds(Time.timeScale * 3.0f);
			Application.LoadLevel("Title");
			
			yield return 0;
		}
	}
	private IEnumerator CompleteAniMission() {
		while(true) {
			MainCamera.audio.Stop();
			
			Crypt.SetString("aniMission","just_complete");
			Time.timeScale = 0.1f;
			yield return new WaitForSeconds(Time.timeScale * 0.5f);
			
			MissionComplete.SetActive(true);
			MissionComplete.audio.Play();
			
			MissionCompleteMessage.GetComponent<tk2dSprite>().SetSprite("解禁アニ");
			
			yield return new WaitForSeconds(Time.timeScale * 3.0f);
			// Unlike the Mikasa path, finishing the Ani mission hands control to the camera's
			// level-up mode selection instead of loading Title.
			MainCamera.SendMessage("SelectLevelupModeWithoutCheck");
			
			yield return 0;
		}
	}
	private IEnumerator CompleteSmile() {
		while(true) {
			MainCamera.audio.Stop();
			
			Time.timeScale = 0.1f;
			yield return new WaitForSeconds(Time.timeScale * 0.5f);
			
			SmileComplete.SetActive(true);
			SmileComplete.audio.Play();
			
			yield return new WaitForSeconds(Time.timeScale * 3.0f);
			Application.LoadLevel("Title");
			
			yield return 0;
		}
	}
	/// <summary>
	/// Raises the sprite's alpha linearly with time, then runs cb. For example, with sec = 2 the
	/// alpha is 0.25 after 0.5 s. If sec is 0 or less, the loop is skipped and cb runs at once.
	/// </summary>
	public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, Action cb=null) {
		float aTime = 0.0f;
		
		while (aTime < sec) {
			aTime += Time.deltaTime;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f + 1 * aTime / sec);
			yield return 0;
		}
		if(cb != null) cb();
	}
	
	//記録を読み返して，一定スコアを超えていたら記録を保存する
	private void OnDestroy () {
		// Only a mission still marked challenge in mode 1 and short of its count is reset. A
		// completed mission has already changed its flag, so it is left alone.
		if (PlayerPrefs.GetString("mikasaMission") == "challenge" && mode == 1 && score < MustDownCountForMikasaMission) {
			PlayerPrefs.SetString("mikasaMission","locked");
		}
		if (Crypt.GetString("aniMission") == "challenge" && mode == 1 && score < MustDownCountForAniMission) {
			Crypt.SetString("aniMission","can_challenge");
		}
	}
	
	//フィーバーモード中に経過数を増やしていく
	private void ApplyScoreFever(){
		score++;
		// Next(2) returns 0 or 1, so Jean gets a bonus point on half of fever kills. Char falls
		// back to Elen when it is unset.
		System.Random r = new System.Random();
		int rdm = r.Next (2);
		if(PlayerPrefs.GetString ("Char", "Elen") == "Jean" && rdm == 0) score++;
		
		textMesh.text = score.ToString();
		textMesh.Commit();
		
		feverCount++;
		//決められた数の敵をたおした時
		if (feverCount > FeverGiantCount) {
			feverCount = 0;
			player.SendMessage ("EndFever");
		}

		// Here a started mission returns early and skips the story update. This differs from
		// ApplyScore, which runs every check.
		if (PlayerPrefs.GetString("mikasaMission") == "challenge" && mode == 1 && score >= MustDownCountForMikasaMission) {
			StartCoroutine(CompleteMikasaMission());
			return;
		}
		if (Crypt.GetString("aniMission") == "challenge" && mode == 1 && score >= MustDownCountForAniMission) {
			StartCoroutine(CompleteAniMission());
			return;
		}
		if (mode == 5) {
			GameManagerStory story = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameManagerStory>();
			story.StoryScore = score;
			story.checkGameStatus();
		}
	}
	
	//プレイヤーに伝達される
	private void OnFever() {
		// Restarts the tally so that each fever counts its kills from zero.
		feverCount = 0;
	}
	
	//プレイヤーに伝達される
	private void GameOver() {
		// gameScore is written in every mode. A best score is kept only for modes 0, 1 and 2, each
		// under its own key.
		PlayerPrefs.SetInt("gameScore", score);
		
		//モードによって記録を読み返して保存する
		if(mode == 0) {
			myScore = PlayerPrefs.GetInt ("myScore");
			if(score > myScore) {
				PlayerPrefs.SetInt ("myScore", score);
			}
		}else if(mode == 1){
			myScore = PlayerPrefs.GetInt ("myScoreH");
			if(score > myScore) {
				PlayerPrefs.SetInt ("myScoreH", score);
			}
		}else if(mode == 2){
			myScore = PlayerPrefs.GetInt ("myScoreEX");
			if(score > myScore) {
				PlayerPrefs.SetInt ("myScoreEX", score);
			}
		}else if(mode == 3){
			// The level-up mode score is overwritten without comparing against an earlier value.
			Crypt.SetInt ("myScoreLVUP", score);
		}
	}
	
	//プレイヤーに伝達される 
	private void CommitScoreOnlyLVUPMode() {
		Crypt.SetInt ("myScoreLVUP", score);
	}
}
