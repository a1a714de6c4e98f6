/*
 * Runs one story-mode stage. Awake spawns the chosen character, stage background and sky from
 * saved settings, and Start resumes play at normal speed. Other components fill the public Story*
 * counters, and checkGameStatus compares them with the stage's goal and limit values read through
 * Crypt, then starts either the StoryClear or the StoryFail coroutine. The PlayerPrefs flag
 * StoryGameEnd is the shared end-of-stage state: Awake sets it to 0, both coroutines set it to 1,
 * and pause handling and checkGameStatus do nothing once it is 1. Both coroutines slow time, show
 * their window and end by calling setAd, and a new best story number is also uploaded through
 * registScore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManagerStory : MonoBehaviour {
	
	//広告
	public NendAdIcon adIconResult;
	public GameObject adIconWeb;
	public AdsImobile adFull;
	public GameObject ShingekiAd;
	
	public GameObject UICamera;
	public GameObject player;
	public GameObject scoreMng;
	
	public GameObject pauseMenu;
	public GameObject pauseButton;
	
	public GameObject elen;
	public GameObject mikasa;
	public GameObject jean;
	public GameObject ani;
	public GameObject cleanRivay;
	public GameObject rivay;
	public GameObject hanji;
	
	public GameObject fire_sparks;
	/// <summary>
	/// Stays null unless the stage is StageStoryWallSide and an object named FeverCamera exists;
	/// FeverHumanStart and EndFeverHuman rely on that null to do nothing on other stages.
	/// </summary>
	public GameObject FireSparksInFeverCam;
	//MAPごとに使うBGM
	public AudioClip ani_bgm;
	public AudioClip cleanRivay_bgm;
	public AudioClip rivay_bgm;
	
	/// <summary>
	/// Loaded in Awake from Crypt; StoryClear uses it in the per-character first-clear keys
	/// StoryStage{StoryNumber}char{k}{difficulty}.
	/// </summary>
	public int StoryNumber;
	public float playtime;
	
	public tk2dTextMesh StageName;
	public PlayTime playtimeobj;
	public tk2dTextMesh scoreNum;
	
	//ストーリーモードのクリア条件判定のために記録を保持する変数
		
	public int[] GiantCount = new int[7];//巨人の種類ごとの数を記録 ストーリーモードでは動的にスポーンする以上static的に管理する必要があるため
	public int StoryDeathDestroyGiantCount;
	/// <summary>
	/// When StoryMustKill is 1, any value above zero here fails the stage in checkGameStatus.
	/// </summary>
	public int StoryLiveDestroyGiantCount;
	public float StoryPlayTime;
	public int StoryScore;
	/// <summary>
	/// Read in Start with a default of 1; checkGameStatus fails the stage only when it is exactly
	/// 0.
	/// </summary>
	public int StoryLife;
	public int StoryScoreGiant5;//奇行種2
	public int StoryScoreGiant6;//奇行種3
	/// <summary>
	/// These two counts are subtracted from the stored spawn totals in checkGameStatus to decide
	/// whether enough of that giant type can still be killed.
	/// </summary>
	public int StoryDestroyGiant5Count;
	public int StoryDestroyGiant6Count;

	public GameObject Title;
	public GameObject buttonLevelup;
	public GameObject buttonSelect;
	public GameObject buttonTitle;
	
	public GameObject BonusInfomation;
	public GameObject CharSepia;
	public GameObject CLEARED;
	public GameObject StoryClearWindow;
	public GameObject StoryFailWindow;
	
	/// <summary>
	/// Set to 1 when StoryClear starts and to 2 when StoryFail starts.
	/// </summary>
	public int gameoverMode;
	string UploadPath = "http://score.example/regist_info.php";
	
	// 初期フラグを設定します
	void Awake () {
		// An unrecognised or missing Char value takes the default branch, which also writes Elen
		// back so the later read in StoryClear picks the same branch. Only the three cases with
		// their own clip swap and restart the AudioSource; the others keep the clip it already
		// has.
		switch (PlayerPrefs.GetString("Char", "Elen")) {
		case "Mikasa":
      		Instantiate(mikasa);
			break;
		case "Jean":
      		Instantiate(jean);
			break;
		case "Ani":
      		Instantiate(ani);
			audio.clip = ani_bgm;
			audio.Play();
			break;
		case "CleanRivay":
      		Instantiate(cleanRivay);
			audio.clip = cleanRivay_bgm;
			audio.Play();
			break;
		case "Rivay":
      		Instantiate(rivay);
			audio.clip = rivay_bgm;
			audio.Play();
			break;
		case "Hanji":
      		Instantiate(hanji);
			break;
		default:
			PlayerPrefs.SetString("Char", "Elen");
      		Instantiate(elen);
			break;
		}
		
		// The stage key is also a Resources prefab name, so each StoryStage value needs a prefab
		// of that exact name; StageStoryTown is the default.
		GameObject background = Resources.Load(Crypt.GetString("StoryStage", "StageStoryTown")) as GameObject;
		Instantiate(background);
		
		GameObject skyScp = null;
		// Picks the sky prefab for the stage, with StorySky for any stage that has no case. The
		// Sunset and UtgardCastle cases also turn the stage name, play time and score text white.
		switch (Crypt.GetString("StoryStage", "StageStoryTown")) {
		case "StageStorySunset":
			//Sunset専用
			skyScp = (GameObject)Instantiate(Resources.Load("StorySkySunset2"));
			
			//ステージ名,プレイタイム、巨人討伐数の文字色
			tk2dTextMesh StageNamecolor = GameObject.Find("StageName").GetComponent<tk2dTextMesh>();
			StageNamecolor.color = Color.white;
			StageNamecolor.Commit ();
			
			PlayTime playcolor = GameObject.Find("PlayTime").GetComponent<PlayTime>();
			playcolor.setColor(Color.white);
			
			tk2dTextMesh Numcolor = GameObject.Find("ScoreNum").GetComponent<tk2dTextMesh>();
			Numcolor.color = Color.white;
			Numcolor.Commit();
			
			break;
		case "StageStoryWallSide":
			skyScp = (GameObject)Instantiate(Resources.Load("StorySkySunset"));
			//WallSideの場合のみ、fire_sparksを有効化
			fire_sparks.SetActive (true);
			//FeverHumanの場合、火の粉を起動するためにFeverCameraを探してFireSparksのコピーを生成しておく
			//フィーバー時に有効化、フィーバー解除時に無効化する
			GameObject FeverCamera = GameObject.Find ("FeverCamera");
			//FeverCameraが存在するときのみ実行
			if (FeverCamera != null) {
				// Clones the object named FireSparks under FeverCamera, one unit in front of it,
				// and keeps the clone inactive until FeverHumanStart turns it on.
				FireSparksInFeverCam = (GameObject)Instantiate(GameObject.Find ("FireSparks"));
				FireSparksInFeverCam.transform.parent = FeverCamera.transform;
				FireSparksInFeverCam.transform.localPosition = new Vector3(0, 0, 1);
				FireSparksInFeverCam.SetActive(false);
			}
			break;
		case "StageStoryWallOutside":
			skyScp = (GameObject)Instantiate(Resources.Load("StorySkyWallOutside"));
			break;
		case "StageStoryUtgardCastle":
			skyScp = (GameObject)Instantiate(Resources.Load("StorySkyUtgardCastle"));
			//UtgardCastle専用
			StageNamecolor = GameObject.Find("StageName").GetComponent<tk2dTextMesh>();
			StageNamecolor.color = Color.white;
			StageNamecolor.Commit ();
			
			playcolor = GameObject.Find("PlayTime").GetComponent<PlayTime>();
			playcolor.setColor(Color.white);
			
			Numcolor = GameObject.Find("ScoreNum").GetComponent<tk2dTextMesh>();
			Numcolor.color = Color.white;
			Numcolor.Commit();
			break;
		default:
			skyScp = (GameObject)Instantiate(Resources.Load("StorySky"));
			break;
		}
     	// Every branch assigns skyScp, so the sky is always parented to the main camera and
     	// follows it.
     	skyScp.transform.parent = GameObject.FindGameObjectWithTag("MainCamera").transform;
		
		StoryNumber = Crypt.GetInt("StoryNumber", 0);
		StageName.text = Crypt.GetString("StageName", "");
		StageName.Commit ();
		
		// Clears the end flag so that pausing and checkGameStatus work again in this stage.
		PlayerPrefs.SetInt("StoryGameEnd", 0);
		//ストーリーモードでの変動情報をリセット
		GiantCount[0] = Crypt.GetInt("Giant0Count", 0);
		GiantCount[1] = Crypt.GetInt("Giant1Count", 0);
		GiantCount[2] = Crypt.GetInt("Giant2Count", 0);
		GiantCount[3] = Crypt.GetInt("Giant3Count", 0);
		GiantCount[4] = Crypt.GetInt("Giant4Count", 0);
		GiantCount[5] = Crypt.GetInt("Giant5Count", 0);
		GiantCount[6] = Crypt.GetInt("Giant6Count", 0);
	}
	
	public void FeverHumanStart() {
		//FeverHumanの場合のみ、火の粉エミッター用カメラへのFireSparksのFireSparksInFeverCamを起動する
		if (FireSparksInFeverCam != null) {
			FireSparksInFeverCam.SetActive(true);
		}
	}
	/// <summary>
	/// Counterpart of FeverHumanStart; both do nothing when no clone was made.
	/// </summary>
	public void EndFeverHuman() {
		if (FireSparksInFeverCam != null) {
			FireSparksInFeverCam.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs after Awake, so the character spawned there can be found by its Player tag, which
	/// replaces any player set in the Inspector. ResumeGame also sets Time.timeScale back to 1,
	/// which stays at 0 after a StoryClear until something resets it.
	/// </summary>
	void Start () {
		
		player = GameObject.FindGameObjectWithTag("Player");
		ResumeGame();
		
		StoryLife = Crypt.GetInt("StoryLife", 1);
		
	}
	
	/// <summary>
	/// GetKey is true on every frame the key is held, so PauseGame runs again each of those frames;
	/// it only repeats the same timeScale and messages.
	/// </summary>
	void Update () {
		
		if (Application.platform == RuntimePlatform.Android) {
			
			if (Input.GetKey(KeyCode.Escape)) {
				
					PauseGame();
			}
		}
    }
	
	//ゲームオーバー
	void GameOver () {
		
		// MoveSceneResult is sent to components on this GameObject after scoreMng has handled
		// GameOver.
		scoreMng.SendMessage("GameOver");
		Resources.UnloadUnusedAssets();
		SendMessage("MoveSceneResult");
		
    }
	
	//ゲームポーズ
	void PauseGame () {
		
		//既にゲームクリア状態の場合は何もしない
		if (PlayerPrefs.GetInt("StoryGameEnd", 0) == 1) {
			return;
		}
		
		Time.timeScale = 0;
		
		pauseMenu.SendMessage("Display");
		player.SendMessage("PauseGame");
    }
	
	//ゲームレジューム
	void ResumeGame () {
		
		Time.timeScale = 1;
		
		pauseMenu.SendMessage("Hide");
		player.SendMessage("ResumeGame");
		
	}
	
	/***** ゲームON/OFF時 *****/
	void OnApplicationPause(bool pause) {
		// Only pauses while the stage is still running; after a clear or fail the end windows are
		// left as they are.
		if (pause && PlayerPrefs.GetInt("StoryGameEnd", 0) == 0) {
			PauseGame();
		}
	}
	
	//追加
	public bool checkGameStatus(){
		// Returns true only while the stage goes on. False means the stage had already ended or
		// this call just started StoryClear or StoryFail. Each goal is active only when its stored
		// value is above 0, and every active goal must be met; if none is active, the first call
		// clears the stage.
		if (PlayerPrefs.GetInt("StoryGameEnd", 0) == 1){
			return false;
		}
		Debug.Log ("GameManagerStory :: CHECK START");
		bool isClearable = true;
		
		//クリア条件 規定数以上の巨人を倒した [数を数値する]
		if (Crypt.GetInt("StoryGiantMax", 0) > 0) {
			// The giant goal is compared with StoryScore, not with a kill counter.
			if (Crypt.GetInt("StoryGiantMax", 0) <= StoryScore){
				Debug.Log ("GameManagerStory :: 規定数以上の巨人を倒した");
			}else{
				isClearable = false;
			}
		}
		
		//クリア条件 指定時間生き延びた
		if (Crypt.GetInt("StoryTimeSurvival", 0) > 0) {
			if (StoryPlayTime >= Crypt.GetInt("StoryTimeSurvival", 0)){
				Debug.Log ("GameManagerStory :: 指定時間を生き延びた");
			}else{
				isClearable = false;
			}
		}
		
		//クリア条件 規定数以上の奇行種2を倒した [数を数値する]
		if (Crypt.GetInt("StoryMutant2Max", 0) > 0) {
			if (Crypt.GetInt("StoryMutant2Max", 0) <= StoryScoreGiant5){
				Debug.Log ("GameManagerStory :: 規定数以上の奇行種2を倒した");
			}else{
				isClearable = false;
			}
		}
		
		//クリア条件 規定数以上の奇行種3を倒した [数を数値する]
		if (Crypt.GetInt("StoryMutant3Max", 0) > 0) {
			if (Crypt.GetInt("StoryMutant3Max", 0) <= StoryScoreGiant6){
				Debug.Log ("GameManagerStory :: 規定数以上の奇行種3を倒した");
			}else{
				isClearable = false;
			}
		}
		
		//条件クリア処理.
		if (isClearable) {
			// Clear is tested before any fail rule, so meeting every goal on the same call in
			// which the time limit passes still counts as a clear.
			StartCoroutine(StoryClear());
			return false;
		}
		
		//失敗時の処理
		//クリア条件 制限時間を設ける  [制限時間以内にクリアしないとフェイルアウト]
		if (Crypt.GetInt("StoryTimeAttack", 0) > 0 && StoryPlayTime >= Crypt.GetInt("StoryTimeAttack", 0)){
			Debug.Log ("GameManagerStory :: 制限時間をオーバーした");
			StartCoroutine(StoryFail());
			return false;
		}

		//クリア条件 巨人のとりこぼし絶対NG [跡形もなく駆逐せよ]
		if (Crypt.GetInt("StoryMustKill", 0) == 1 && StoryLiveDestroyGiantCount > 0){
			Debug.Log ("GameManagerStory :: 巨人の殺しこぼしがあるとアウト");
			StartCoroutine(StoryFail());
			return false;
		}
		
		//クリア条件 LIFE＝ゼロは普通にNG
		if (StoryLife == 0){
			Debug.Log ("GameManagerStory :: LIFE＝０だと当然アウト");
			StartCoroutine(StoryFail());
			return false;
		}
		
		//クリア条件　奇行種2を殺した数</br>奇行種2の生成上限数– </br>奇行種2の殺しこぼし数</br>＜奇行種2を討伐ミッション数 </br>の場合もダメ
		if (Crypt.GetInt("Giant5Count", 0) > 0 && Crypt.GetInt("StoryMutant2Max", 0) > 0 &&
			(Crypt.GetInt("StoryMutant2Max", 0) > StoryScoreGiant5 + Crypt.GetInt("Giant5Count", 0) - StoryDestroyGiant5Count) ){
			Debug.Log ("GameManagerStory :: クリア条件を達成できずに生成した奇行種2ぜんぶが破棄された アウト");
			StartCoroutine(StoryFail());
			return false;
		}

		//クリア条件　奇行種3を殺した数, </br>奇行種3の生成上限数– </br>奇行種3の殺しこぼし数</br>＜奇行種3を討伐ミッション数
		if (Crypt.GetInt("Giant6Count", 0) > 0 && Crypt.GetInt("StoryMutant3Max", 0) > 0 &&
			(Crypt.GetInt("StoryMutant3Max", 0) > StoryScoreGiant6 + Crypt.GetInt("Giant6Count", 0) - StoryDestroyGiant6Count) ){
			Debug.Log ("GameManagerStory :: クリア条件を達成できずに生成した奇行種3ぜんぶが破棄された アウト");
			StartCoroutine(StoryFail());
			return false;
		}

		return true;
	}
	
	
	/// <summary>
	/// A single roll su from 0 to 9 drives both ad chances. With the default rates of 5, rolls 0 to
	/// 4 pass, about half the time, and when the two rates are equal both rate checks pass or fail
	/// together. A new InstallCheckPlugin is added on each call that passes the first check, and
	/// both icon ads are shown on every call.
	/// </summary>
	public void setAd(){
		//アプリ広告
		int su = Random.Range(0, 10);
		if(
			!ShingekiAd.activeSelf && su < Crypt.GetInt("shingekiadrate", 5)
		){
			Debug.Log("asdfsadfadsfsfsad");

			InstallCheckPlugin installChecker = gameObject.AddComponent<InstallCheckPlugin>();
			// The ad is shown only when the package named by shingekiadpackage is not installed.
			if(!installChecker.isInstalled(Crypt.GetString("shingekiadpackage"))){
				ShingekiAd.SetActive(true);
				ShingekiAd.SendMessage("Display");
			}
		}
		
		// This rate is read from PlayerPrefs, while the first rate is read through Crypt.
		if(su < PlayerPrefs.GetInt("bigNendRate", 5)){
			adFull.SendMessage("Disp");
		}
		Debug.Log("aaaa");
		adIconResult.Show();
		adIconWeb.SetActive(true);
	}
	
	//２フレームで処理するため、その間止める
	public IEnumerator StoryClear(){
			// StoryGameEnd is set before the first yield, so checkGameStatus and pause calls
			// return at once from here on. WaitForSeconds counts scaled time, so 0.01 * 0.5 =
			// 0.005 game seconds at scale 0.01 lasts about 0.5 real seconds of slow motion before
			// the window appears.
			string difficulty = Crypt.GetString("difficulty", "");
			gameoverMode = 1;
			player.SendMessage("PauseGame");
			PlayerPrefs.SetInt("StoryGameEnd", 1);
			audio.Stop();
			Time.timeScale = 0.01f;
			yield return new WaitForSeconds(Time.timeScale * 0.5f);
			StoryClearWindow.SetActive(true);
			//割り込みウィンドウ表示
			Title.GetComponent<tk2dTextMesh>().text = Crypt.GetString("StoryTitle", "");
			Title.GetComponent<tk2dTextMesh>().Commit();
		
			//ハイスコア更新
			if (Crypt.GetInt("hightStory" + difficulty, 0) < Crypt.GetInt("StoryNumber", 1)){
				Debug.Log("ハイスコアの更新=" + Crypt.GetInt("StoryNumber", 1));
				Crypt.SetInt("hightStory" + difficulty, Crypt.GetInt("StoryNumber", 1));
				StartCoroutine(registScore());
			}
		
			//キャラ別報酬獲得条件
			bool isBonused = false;
			// Each character has its own first-clear key, with k = 1 for the default branch, 2
			// Mikasa, 3 Jean, 4 Ani, 5 Rivay and 6 Hanji. Only the first clear sets that key to 1
			// and adds StoryClearBonus to StoryBonusCount_k; later clears only set the sepia
			// portrait.
			switch (PlayerPrefs.GetString("Char", "Elen")) {
			case "Mikasa":
				CharSepia.GetComponent<tk2dSprite>().SetSprite("セピアミカサ");
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char2"+ difficulty, 0) == 0){
					Crypt.SetInt("StoryStage"+StoryNumber+"char2"+ difficulty, 1);
					Crypt.SetInt("StoryBonusCount_2", Crypt.GetInt("StoryBonusCount_2", 0) + Crypt.GetInt("StoryClearBonus", 0));
					isBonused = true;
				}
				break;
			case "Jean":
				CharSepia.GetComponent<tk2dSprite>().SetSprite("セピアジャン");
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char3"+ difficulty, 0) == 0){
					Crypt.SetInt("StoryStage"+StoryNumber+"char3"+ difficulty, 1);
					Crypt.SetInt("StoryBonusCount_3", Crypt.GetInt("StoryBonusCount_3", 0) + Crypt.GetInt("StoryClearBonus", 0));
					isBonused = true;
				}
				break;
			case "Ani":
				CharSepia.GetComponent<tk2dSprite>().SetSprite("セピアアニ");
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char4"+ difficulty, 0) == 0){
					Crypt.SetInt("StoryStage"+StoryNumber+"char4"+ difficulty, 1);
					Crypt.SetInt("StoryBonusCount_4", Crypt.GetInt("StoryBonusCount_4", 0) + Crypt.GetInt("StoryClearBonus", 0));
					isBonused = true;
				}
				break;
			case "Rivay":
				CharSepia.GetComponent<tk2dSprite>().SetSprite("セピアリヴァイ");
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char5"+ difficulty, 0) == 0){
					Crypt.SetInt("StoryStage"+StoryNumber+"char5"+ difficulty, 1);
					Crypt.SetInt("StoryBonusCount_5", Crypt.GetInt("StoryBonusCount_5", 0) + Crypt.GetInt("StoryClearBonus", 0));
					isBonused = true;
				}
				break;
			case "Hanji":
			CharSepia.GetComponent<tk2dSprite>().SetSprite("セピアハンジ");
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char6"+ difficulty, 0) == 0){
					Crypt.SetInt("StoryStage"+StoryNumber+"char6"+ difficulty, 1);
					Crypt.SetInt("StoryBonusCount_6", Crypt.GetInt("StoryBonusCount_6", 0) + Crypt.GetInt("StoryClearBonus", 0));
					isBonused = true;
				}
				break;
			default:
				CharSepia.GetComponent<tk2dSprite>().SetSprite("セピアエレン");
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char1"+ difficulty, 0) == 0){
					Crypt.SetInt("StoryStage"+StoryNumber+"char1"+ difficulty, 1);
					Crypt.SetInt("StoryBonusCount_1", Crypt.GetInt("StoryBonusCount_1", 0) + Crypt.GetInt("StoryClearBonus", 0));
					isBonused = true;
				}
				break;
			}
			// With no new bonus, the level-up button is hidden and made unclickable by turning off
			// its renderer and collider, and the bonus text is hidden.
			if (!isBonused) {
				buttonLevelup.renderer.enabled = false;
				buttonLevelup.collider.enabled = false;
				
				BonusInfomation.renderer.enabled = false;
			} else {
				buttonLevelup.renderer.enabled = true;
				buttonLevelup.collider.enabled = true;
				
				BonusInfomation.renderer.enabled = true;
				BonusInfomation.GetComponent<tk2dTextMesh>().text = "討伐数" + Crypt.GetInt("StoryClearBonus", 0) + "体追加！！";
				BonusInfomation.GetComponent<tk2dTextMesh>().Commit();
			}
			
			//ハンジ第三惑星侵略チェック
			if (Crypt.GetString("hanjiMission", "locked") == "locked") {
				bool isStage3FullCleared = true;
				for (int i = 21; i <= 35; i++) {
					if (		Crypt.GetInt("StoryStage"+i+"char1"+ difficulty, 0) == 0 
							|| 	Crypt.GetInt("StoryStage"+i+"char2"+ difficulty, 0) == 0
							|| 	Crypt.GetInt("StoryStage"+i+"char3"+ difficulty, 0) == 0
							|| 	Crypt.GetInt("StoryStage"+i+"char4"+ difficulty, 0) == 0) {
						isStage3FullCleared = false;
						break;
					}
				}
				if (isStage3FullCleared) {
					Crypt.SetString("hanjiMission", "just_complete");
					buttonSelect.SetActive(false);
					buttonTitle.SetActive(false);
					buttonLevelup.GetComponent<tk2dSprite>().scale = new Vector3(1.5f, 1, 1);
					BonusInfomation.GetComponent<tk2dTextMesh>().text = "新キャラクター解放！！";
					BonusInfomation.GetComponent<tk2dTextMesh>().Commit ();
				}
			}
		
			//CLEARED表示
			CLEARED.transform.localScale = Vector3.one * 3;
			CLEARED.renderer.enabled = true;
			
			while(true){
				CLEARED.transform.localScale = Vector3.MoveTowards ( CLEARED.transform.localScale, Vector3.one ,Time.timeScale * Time.deltaTime * 100000);
				
				if (CLEARED.transform.localScale == Vector3.one) { break; }
				yield return 0;	
			}
			
			Time.timeScale = 0;
			yield return 0;
			
			setAd();
	}
	
	//２フレームで処理するため、その間止める
	public IEnumerator StoryFail(){
			// Same slow-down as StoryClear, but with no record, bonus or animation, and time is
			// left at 0.01 instead of being set to 0.
			gameoverMode = 2;
			PlayerPrefs.SetInt("StoryGameEnd", 1);
			player.SendMessage("PauseGame");
			audio.Stop();
			Time.timeScale = 0.01f;
			yield return new WaitForSeconds(Time.timeScale * 0.5f);
			StoryFailWindow.SetActive(true);
			yield return 0;
			
			setAd();
	}

	//ハイスコアをサーバーに送信する
	private IEnumerator registScore() {
		// The payload is hash=<myHash>&hightStory<difficulty>=<stored best>, encrypted into the
		// single form field d. With an empty difficulty the key is plain hightStory.
		WWWForm form = new WWWForm();
		string difficulty = Crypt.GetString("difficulty", "");
		string sendString = 
			"hash=" + PlayerPrefs.GetString("myHash") + 
			"&hightStory" + difficulty + "=" + Crypt.GetInt("hightStory" + difficulty, 0); 
		form.AddField("d", Crypt.Encrypt(sendString));
		
		Debug.Log(Crypt.Encrypt(sendString));

		
		// The app version goes in the query string. The response is only logged, and the best
		// score was already saved locally before the upload.
		WWW www = new WWW(UploadPath + "?version=" + PlayerPrefs.GetString("version"), form);
		yield return www;
		Debug.Log(www.text);
		yield return 0;
	}
	
}
