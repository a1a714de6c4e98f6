/*
 * Spawns the character named in PlayerPrefs "Char" and, for three of them, plays that character's
 * music, then runs pausing and game over by sending messages to the score manager, pause menu and
 * player. Awake must create the character before Start looks it up by tag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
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

	public AudioClip ani_bgm;
	public AudioClip cleanRivay_bgm;
	public AudioClip rivay_bgm;

	private static Dictionary<string, int> dt;

	void Awake() {
		// Any name not listed, including the "Elen" default, spawns Elen.
		switch (PlayerPrefs.GetString("Char", "Elen")) {
		case "Mikasa":
			Instantiate(mikasa);
			break;
		case "Jean":
			Instantiate(jean);
			break;
		case "Ani":
			Instantiate(ani);
			// Only Ani, CleanRivay and Rivay replace the clip on this object's AudioSource.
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
			//不正な値の場合はエレンに戻す。
			PlayerPrefs.SetString("Char", "Elen");
			Instantiate(elen);
			break;
		}
	}

	void Start() {
		// This overwrites the inspector value with the instance spawned in Awake.
		player = GameObject.FindGameObjectWithTag("Player");
		// Sets timeScale back to 1, so the scene starts unfrozen.
		ResumeGame();

		// ミカサEXモード、アニEXモードの時は、ポーズメニューを非表示にする
		if(PlayerPrefs.GetString("mikasaMission") == "challenge" || Crypt.GetString("aniMission") == "challenge") {
			pauseButton.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
		// GetKey stays true while the key is held, so PauseGame runs again every frame.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)) {
			PauseGame();
		}
	}
	
	//ゲーム終了ファンクション
	void GameOver() {
		//スコア処理
		scoreMng.SendMessage("GameOver");

		Resources.UnloadUnusedAssets ();

		//リザルトに遷移
		base.SendMessage("MoveSceneResult");
	}
	
	//ゲームポーズ処理
	void PauseGame() {
		// LVUPモードの場合、スコアーを確定する
		if(PlayerPrefs.GetInt("Mode", 0)  == 3) {
			scoreMng.SendMessage("CommitScoreOnlyLVUPMode");
		}
		//時間を止める
		Time.timeScale = 0;
		//ポーズメニューの表示
		pauseMenu.SendMessage("Display");
		//プレイヤーの処理を止める
		player.SendMessage("PauseGame");
	}

	//ゲームポーズ解除処理
	void ResumeGame() {
		//時間を動かす
		Time.timeScale = 1;
		//ポーズメニューの非表示
		pauseMenu.SendMessage("Hide");
		//プレイヤーの処理を動かす
		player.SendMessage("ResumeGame");
	}

	void OnApplicationPause(bool pause) {
		if(pause) {
			// Only pausing is handled here; returning to the app leaves the game paused.
			PauseGame();
		}
	}

}
