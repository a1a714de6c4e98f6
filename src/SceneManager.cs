/*
 * Routes scene changes through an intermediate "ScreenTransition" scene, passing the target in the
 * PlayerPrefs keys fromScreen and toScreen. The Select and Move coroutines write the Mode, Char or
 * mission keys and then start ScreenTransition. When this component's Start runs in the transition
 * scene, it either hands off to a full-screen ad object or calls ScreenTransitionExit, which
 * clears the keys and loads the target.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {
	void Awake(){
		// ScreenTransition leaves timeScale at 0.001 when it loads a scene, so normal speed is
		// restored here.
		Time.timeScale = 1.0f;
	}

	void Start () {
		if(Application.loadedLevelName == "ScreenTransition"){
			Debug.Log("SceneManager : ScreenTransitionExit");
			// The flag is cleared before the ad is shown, so the ad appears once. In that case
			// leaving the transition scene is up to the AdWebViewFull object, not
			// ScreenTransitionExit.
			if(Crypt.GetInt("showBigAd", 0) == 1){
				Crypt.SetInt("showBigAd", 0);
				GameObject.Find("AdWebViewFull").SendMessage("Display");
			}else{
				ScreenTransitionExit();
			}
		}
	}

	//----- screen transition start -----
	public System.Collections.IEnumerator ScreenTransition(string screen_name) {
		Debug.Log("SceneManager : ScreenTransition");
		PlayerPrefs.SetString("fromScreen", Application.loadedLevelName);
		PlayerPrefs.SetString("toScreen", screen_name);
		Resources.UnloadUnusedAssets();
		// WaitForSeconds counts scaled time. A wait of 0.5 × 0.001 = 0.0005 scaled seconds
		// therefore lasts about 0.5 real seconds while the game is nearly frozen.
		Time.timeScale = 0.001f;
		yield return new WaitForSeconds(0.5f * Time.timeScale);
		Application.LoadLevel("ScreenTransition");
	}

	public void ScreenTransitionExit(){
		Debug.Log("SceneManager : ScreenTransitionExit start");
		Time.timeScale = 1.0f;
		// Without a stored target, for example when the transition scene is opened directly, the
		// game falls back to Title.
		if(PlayerPrefs.HasKey("toScreen")){
			Debug.Log("SceneManager : ScreenTransitionExit next=" + PlayerPrefs.GetString("toScreen"));
			string toScreen = PlayerPrefs.GetString("toScreen");
			// Both keys are deleted before loading, so a later visit to the transition scene
			// cannot reuse a stale target.
			PlayerPrefs.DeleteKey("fromScreen");
			PlayerPrefs.DeleteKey("toScreen");
			Application.LoadLevel(toScreen);
			return;
		}else{
			Debug.Log("SceneManager : ScreenTransitionExit not exist!!!!");
			PlayerPrefs.DeleteKey("fromScreen");
			PlayerPrefs.DeleteKey("toScreen");
			Application.LoadLevel("Title");
		}
	}
	//----- screen transition end -----
	
	System.Collections.IEnumerator SelectElen() {
		PlayerPrefs.SetString("Char", "Elen");
		StartCoroutine(ScreenTransition("GameMain"));
		// The transition runs as its own coroutine; this one just yields once and ends.
		yield return 0;
	}

	System.Collections.IEnumerator SelectJean() {
		PlayerPrefs.SetString("Char", "Jean");
		StartCoroutine(ScreenTransition("GameMain"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectMikasa() {
		PlayerPrefs.SetString("Char", "Mikasa");
		StartCoroutine(ScreenTransition("GameMain"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectAni() {
		PlayerPrefs.SetString("Char", "Ani");
		StartCoroutine(ScreenTransition("GameMain"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectRivay() {
		PlayerPrefs.SetString("Char", "Rivay");
		// This character alone has a separate game scene.
		StartCoroutine(ScreenTransition("GameMainRivay"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectHanji() {
		PlayerPrefs.SetString("Char", "Hanji");
		StartCoroutine(ScreenTransition("GameMain"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectNormalMode() {
		PlayerPrefs.SetInt("Mode", 0);
		StartCoroutine(ScreenTransition("CharacterSelect"));
		yield return 0;
	}
	
	System.Collections.IEnumerator SelectHardMode() {
		PlayerPrefs.SetInt("Mode", 1);
		StartCoroutine(ScreenTransition("CharacterSelect"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectExpertMode() {
		PlayerPrefs.SetInt("Mode", 2);
		StartCoroutine(ScreenTransition("CharacterSelect"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectLevelupMode() {
		while(true){
			// The loop body ends with an unconditional break, so it runs exactly once.
			PlayerPrefs.SetInt("Mode", 3);
			
			Handheld.StartActivityIndicator();
			var dummy = new GameObject("object");
			RankingMemberCheck RankingMemberCheckComponent = dummy.AddComponent<RankingMemberCheck>();
			// Waiting on MemberCheckWWW through StartCoroutine guarantees wwwtext is set before it
			// is compared below.
			yield return StartCoroutine(RankingMemberCheckComponent.MemberCheckWWW());
			Handheld.StopActivityIndicator();
			Resources.UnloadUnusedAssets();
			// "check_member=0" leads to Regist and "check_member=1" to Levelup. Any other
			// non-empty text is only logged, and empty text does nothing, so the player stays on
			// the current screen.
			if(RankingMemberCheckComponent.wwwtext == "check_member=0"){
				StartCoroutine(ScreenTransition("Regist"));
			}else if(RankingMemberCheckComponent.wwwtext == "check_member=1"){
				StartCoroutine(ScreenTransition("Levelup"));
			}else if(RankingMemberCheckComponent.wwwtext != string.Empty){
				Debug.Log(RankingMemberCheckComponent.wwwtext);
			}
			Destroy(dummy);
			break;
		}

		yield return 0;
	}

	System.Collections.IEnumerator SelectLevelupModeWithoutCheck() {
		PlayerPrefs.SetInt("Mode", 3);
		StartCoroutine(ScreenTransition("Levelup"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectSmileMode() {
		PlayerPrefs.SetInt("Mode", 4);
		
		// Smile mode always uses this character, whatever was chosen before.
		PlayerPrefs.SetString("Char", "CleanRivay");
		
		StartCoroutine(ScreenTransition("GameMainSmile"));
		yield return 0;
	}

	// Story Stage
	System.Collections.IEnumerator SelectStoryStageMode() {
		PlayerPrefs.SetInt("Mode", 5);

		StartCoroutine(ScreenTransition("GameMainStory"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectMusouRivayMode() {
		PlayerPrefs.SetInt("Mode", 6);
		PlayerPrefs.SetString("Char", "Rivay");
		
		StartCoroutine(ScreenTransition("GameMainMusouRivay"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectMikasaMission() {
		// Both missions use Mode 1 with a fixed character. This flag goes to PlayerPrefs, while
		// the other mission's flag goes through Crypt.
		PlayerPrefs.SetInt("Mode", 1);
		PlayerPrefs.SetString("Char", "Elen");
		PlayerPrefs.SetString("mikasaMission", "challenge");
		StartCoroutine(ScreenTransition("GameMain"));
		yield return 0;
	}

	System.Collections.IEnumerator SelectAniMission() {
		PlayerPrefs.SetInt("Mode", 1);
		PlayerPrefs.SetString("Char", "Jean");
		Crypt.SetString("aniMission", "challenge");
		StartCoroutine(ScreenTransition("GameMain"));
		yield return 0;
	}
	
	System.Collections.IEnumerator MoveCharacterSelect() {
		StartCoroutine(ScreenTransition("CharacterSelect"));
		yield return 0;
	}
	
	System.Collections.IEnumerator MoveSceneResult() {
		StartCoroutine(ScreenTransition("Result"));
		yield return 0;
	}

	System.Collections.IEnumerator MoveSceneRankingNormal() {
		// With timeScale at 1 the 0.5 s wait is real time. MemberCheck is then sent to the
		// components on this GameObject.
		Time.timeScale = 1.0f;
		PlayerPrefs.SetInt("Mode", 0);
		yield return new WaitForSeconds(0.5f);
		SendMessage("MemberCheck");
		yield return 0;
	}

	System.Collections.IEnumerator MoveSceneRanking() {
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(0.5f);
		SendMessage("MemberCheck");
		yield return 0;
	}

	System.Collections.IEnumerator MoveSceneRegist() {
		StartCoroutine(ScreenTransition("Regist"));
		yield return 0;
	}
	
	System.Collections.IEnumerator MoveSceneTitle() {
		StartCoroutine(ScreenTransition("Title"));
		yield return 0;
	}
	
	System.Collections.IEnumerator MoveSceneTutorial() {
		StartCoroutine(ScreenTransition("Tutorial"));
		yield return 0;
	}

	System.Collections.IEnumerator MoveSceneModeSelect() {
		StartCoroutine(ScreenTransition("ModeSelect"));
		yield return 0;
	}

	System.Collections.IEnumerator MoveStoryStageSelect() {
		// An empty stored difficulty means Normal and any other value means Easy. Each branch
		// writes the difficulty again before moving on.
		if(Crypt.GetString("difficulty", string.Empty) == string.Empty){
			StartCoroutine(MoveStoryStageSelectNormal());
		}else{
			StartCoroutine(MoveStoryStageSelectEasy());
		}
		yield return 0;
	}
	
	System.Collections.IEnumerator MoveStoryStageSelectEasy() {
		Crypt.SetString("difficulty", "Easy");
		PlayerPrefs.SetInt("Mode", 5);
		StartCoroutine(ScreenTransition("StorySelect"));
		yield return 0;
	}

	System.Collections.IEnumerator MoveStoryStageSelectNormal() {
		// Normal is stored as the empty string and Easy as "Easy". SceneManagerStory picks its URL
		// and cache keys from this value.
		Crypt.SetString("difficulty", string.Empty);
		PlayerPrefs.SetInt("Mode", 5);
		StartCoroutine(ScreenTransition("StorySelect"));
		yield return 0;
	}

	System.Collections.IEnumerator MoveStoryStage() {
		PlayerPrefs.SetInt("Mode", 5);
		StartCoroutine(ScreenTransition("GameMainStory"));
		yield return 0;
	}
}
