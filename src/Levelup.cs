/*
 * Runs a progress screen that adds pending rewards and the last game's score into saved
 * per-character totals. It then raises character levels, the overall rank and character unlocks,
 * animating each change in turn. Start refreshes the buttons and labels, then launches startProc,
 * which waits on BonusProc, levelupAnimation and charReleaseAnimation one after another and calls
 * ButtonLooksReflesh and dispInfoReflesh after each change so the screen follows the saved values.
 * Nearly all progress lives in keys read and written through Crypt, a few through PlayerPrefs;
 * level and rank bands come from check_char_levelup and check_rank, and logToServer posts the
 * result when anything changed.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Needs an AudioSource on the same object, since sounds are played through the audio property, and
/// tk2dTextMesh or tk2dSprite components on the referenced objects.
/// </summary>
public class Levelup : MonoBehaviour {


		/// <summary>
		/// Text labels for the player name with rank, the overall score total and the level sum
		/// still needed for the next rank; each needs a tk2dTextMesh.
		/// </summary>
		public GameObject playername;
		public GameObject totalscore;
		public GameObject rankNext;

		/// <summary>
		/// For characters two to six, the ...Button object shows when unlocked and ...ButtonUnlock
		/// when locked; the fourth also has a ...ButtonMission state shown while its mission can be
		/// challenged.
		/// </summary>
		public GameObject char2Button;
		public GameObject char2ButtonUnlock;
		public GameObject char3Button;
		public GameObject char3ButtonUnlock;
		public GameObject char4Button;
		public GameObject char4ButtonUnlock;
		public GameObject char4ButtonMission;
		public GameObject char5Button;
		public GameObject char5ButtonUnlock;
		public GameObject char6Button;
		public GameObject char6ButtonUnlock;

		/// <summary>
		/// Per-character level labels; only the first is always written, the others only once their
		/// character is unlocked.
		/// </summary>
		public GameObject char1lv;
		public GameObject char2lv;
		public GameObject char3lv;
		public GameObject char4lv;
		public GameObject char5lv;
		public GameObject char6lv;

		public GameObject levelupNotice;
		public GameObject levelupNoticeName;

		public GameObject ReleaseChar;
		public GameObject CharReleaseNotice;

		/// <summary>
		/// Sprites faded in and flown upward by levelupAnimation when the matching character gains
		/// a level.
		/// </summary>
		public GameObject char1levelup;
		public GameObject char2levelup;
		public GameObject char3levelup;
		public GameObject char4levelup;
		public GameObject char5levelup;
		public GameObject char6levelup;

		/// <summary>
		/// Labels showing points left to the next character level; at level 10 the text is blanked
		/// and the matching ...NextBack sprite switches to "LvMAX".
		/// </summary>
		public GameObject char1levelupNext;
		public GameObject char2levelupNext;
		public GameObject char3levelupNext;
		public GameObject char4levelupNext;
		public GameObject char5levelupNext;
		public GameObject char6levelupNext;

		public GameObject char1levelupNextBack;
		public GameObject char2levelupNextBack;
		public GameObject char3levelupNextBack;
		public GameObject char4levelupNextBack;
		public GameObject char5levelupNextBack;
		public GameObject char6levelupNextBack;

		/// <summary>
		/// Objects carrying a BonusEffect component whose StartBonusEffect coroutine BonusProc
		/// waits on before adding a bonus to a character total or to the overall total.
		/// </summary>
		public GameObject totalBonusEffect; 
		public GameObject char1BonusEffect; 
		public GameObject char2BonusEffect; 
		public GameObject char3BonusEffect; 
		public GameObject char4BonusEffect; 
		public GameObject char5BonusEffect; 
		public GameObject char6BonusEffect; 

		/// <summary>
		/// Copies of the saved character totals, refreshed once in startProc after the score is
		/// added; everything else in the class reads totals from the saved keys, not from these
		/// fields.
		/// </summary>
		public int c1total = 0;
		public int c2total = 0;
		public int c3total = 0;
		public int c4total = 0;
		public int c5total = 0;
		public int c6total = 0;

		public AudioClip rankupSE;
		public AudioClip levelupSE;

		/// <summary>
		/// Set whenever a level, the rank or an unlock changes during startProc or BonusProc; if
		/// true at the end of startProc, the progress is sent by logToServer.
		/// </summary>
		public bool rank_level_changed = false;

		/// <summary>
		/// Multiplier applied to every band in check_char_levelup and check_char_levelup_next; with
		/// 100, the first level needs a total of 200.
		/// </summary>
		private int level_debug_param = 100;

		// Use this for initialization
		void Start () {

				// A saved "challenge" state is turned back into "can_challenge" before the buttons
				// are drawn, so ButtonLooksReflesh shows the fourth character's mission button
				// instead of the locked one.
				if(Crypt.GetString("aniMission") == "challenge"){
						Crypt.SetString("aniMission" , "can_challenge");
				}				
				
				ButtonLooksReflesh();
				dispInfoReflesh();
				
				// StartCoroutine runs startProc right away up to its first yield, so the second
				// pair of refresh calls already sees anything it saved before then, such as the
				// added score when no bonus is pending.
				StartCoroutine("startProc");
				
				ButtonLooksReflesh();
				dispInfoReflesh();
				
		}
		
		
		/// <summary>
		/// Performs the whole sequence once: pending bonuses, score entry, character levels, rank,
		/// then unlocks, yielding on each animation so they play one at a time. The loop exits
		/// after one pass because startProcEnd is set at its end.
		/// </summary>
		private IEnumerator startProc() {

				bool startProcEnd = false;
				
				
		while(startProcEnd == false){
				
					// now playing bonus animation
					if(Crypt.GetInt("BonusType", 0) > 0){
							yield return StartCoroutine(BonusProc(Crypt.GetInt("BonusType", 0) , Crypt.GetInt("BonusCount", 0)));
							Crypt.SetInt("BonusType", 0);
							Crypt.SetInt("BonusCount", 0);
					}
		
					// Story bonuses for characters one to six map directly to BonusProc types 1 to
					// 6; for a still-locked character BonusProc adds nothing, yet the count is
					// still cleared here.
					if(Crypt.GetInt("StoryBonusCount_1", 0) > 0){
							yield return StartCoroutine(BonusProc(1 , Crypt.GetInt("StoryBonusCount_1", 0)));
							Crypt.SetInt("StoryBonusCount_1", 0);
					}
					if(Crypt.GetInt("StoryBonusCount_2", 0) > 0){
							yield return StartCoroutine(BonusProc(2 , Crypt.GetInt("StoryBonusCount_2", 0)));
							Crypt.SetInt("StoryBonusCount_2", 0);
					}
					if(Crypt.GetInt("StoryBonusCount_3", 0) > 0){
							yield return StartCoroutine(BonusProc(3 , Crypt.GetInt("StoryBonusCount_3", 0)));
							Crypt.SetInt("StoryBonusCount_3", 0);
					}
					if(Crypt.GetInt("StoryBonusCount_4", 0) > 0){
							yield return StartCoroutine(BonusProc(4 , Crypt.GetInt("StoryBonusCount_4", 0)));
							Crypt.SetInt("StoryBonusCount_4", 0);
					}
					if(Crypt.GetInt("StoryBonusCount_5", 0) > 0){
							yield return StartCoroutine(BonusProc(5 , Crypt.GetInt("StoryBonusCount_5", 0)));
							Crypt.SetInt("StoryBonusCount_5", 0);
					}
					if(Crypt.GetInt("StoryBonusCount_6", 0) > 0){
							yield return StartCoroutine(BonusProc(6 , Crypt.GetInt("StoryBonusCount_6", 0)));
							Crypt.SetInt("StoryBonusCount_6", 0);
					}
		
					// now entrying
					int gameScore = Crypt.GetInt("myScoreLVUP", 0);
					Crypt.SetInt("myScoreLVUP", 0);
					int myScore  = Crypt.GetInt("myScoreLVUPTotal");
					Crypt.SetInt("myScoreLVUPTotal", gameScore + myScore);	
		
					// At most one of these string matches can hold; if "Char" matches none, the
					// score still counts toward the overall total but toward no character total.
					if (PlayerPrefs.GetString("Char") == "Elen") {
							myScore  = Crypt.GetInt("c1total", 0);
							Crypt.SetInt("c1total", gameScore + myScore);
					}
					if (PlayerPrefs.GetString("Char") == "Mikasa") {
							myScore  = Crypt.GetInt("c2total", 0);
							Crypt.SetInt("c2total", gameScore + myScore);		
					}
					if (PlayerPrefs.GetString("Char") == "Jean") {
							myScore  = Crypt.GetInt("c3total", 0);
							Crypt.SetInt("c3total", gameScore + myScore);
					}
					if (PlayerPrefs.GetString("Char") == "Ani") {
							myScore  = Crypt.GetInt("c4total", 0);
							Crypt.SetInt("c4total", gameScore + myScore);
					}
					if (PlayerPrefs.GetString("Char") == "Rivay") {
							myScore  = Crypt.GetInt("c5total", 0);
							Crypt.SetInt("c5total", gameScore + myScore);
					}
					if (PlayerPrefs.GetString("Char") == "Hanji") {
							myScore  = Crypt.GetInt("c6total", 0);
							Crypt.SetInt("c6total", gameScore + myScore);
					}
		
					c1total = Crypt.GetInt("c1total", 0);
					c2total = Crypt.GetInt("c2total", 0);
					c3total = Crypt.GetInt("c3total", 0);
					c4total = Crypt.GetInt("c4total", 0);
					c5total = Crypt.GetInt("c5total", 0);
					c6total = Crypt.GetInt("c6total", 0);
		
					dispInfoReflesh();	
		
		
					// Short pause so the updated totals are visible before any level-up animation
					// starts.
					yield return new WaitForSeconds (0.5f);
		
		
					// level up check - detail
					int now_level = check_char_levelup(Crypt.GetInt("c1total", 0));
					if(Crypt.GetInt("c1lv", 0) < now_level){
							Crypt.SetInt("c1lv", now_level);
							yield return StartCoroutine(levelupAnimation(char1levelup));
							dispInfoReflesh();
							rank_level_changed = true;
					}
					now_level = check_char_levelup(Crypt.GetInt("c2total", 0));
					if(Crypt.GetInt("c2lv", 0) < now_level){
							Crypt.SetInt("c2lv", now_level);				
							yield return StartCoroutine(levelupAnimation(char2levelup));
							dispInfoReflesh();
							rank_level_changed = true;
					}
					now_level = check_char_levelup(Crypt.GetInt("c3total", 0));
					if(Crypt.GetInt("c3lv", 0) < now_level){
							Crypt.SetInt("c3lv", now_level);			
							yield return StartCoroutine(levelupAnimation(char3levelup));
							dispInfoReflesh();
							rank_level_changed = true;
					}
					now_level = check_char_levelup(Crypt.GetInt("c4total", 0));
					if(Crypt.GetInt("c4lv", 0) < now_level){
							Crypt.SetInt("c4lv", now_level);			
							yield return StartCoroutine(levelupAnimation(char4levelup));
							dispInfoReflesh();
							rank_level_changed = true;
					}
					now_level = check_char_levelup(Crypt.GetInt("c5total", 0));
					if(Crypt.GetInt("c5lv", 0) < now_level){
							Crypt.SetInt("c5lv", now_level);		
							yield return StartCoroutine(levelupAnimation(char5levelup));	
							dispInfoReflesh();
							rank_level_changed = true;
					}
					now_level = check_char_levelup(Crypt.GetInt("c6total", 0));
					if(Crypt.GetInt("c6lv", 0) < now_level){
							Crypt.SetInt("c6lv", now_level);			
							yield return StartCoroutine(levelupAnimation(char6levelup));
							dispInfoReflesh();
							rank_level_changed = true;
					}
		
		
					// level up check - rank
					string now_rank = check_rank();
					if(Crypt.GetString("myRank") != now_rank){
							yield return new WaitForSeconds (0.5f);
							Crypt.SetString("myRank", now_rank);
							levelupNotice.SetActive(true);
							levelupNoticeName.GetComponent<tk2dSprite>().SetSprite(now_rank);
							audio.PlayOneShot(rankupSE);
							yield return new WaitForSeconds (3.0f);
							levelupNotice.SetActive(false);
							ButtonLooksReflesh();
							dispInfoReflesh();				
							rank_level_changed = true;
					}
		
		
					// release jean?
					if(Crypt.GetString("jeanMission", "locked") != "complete" && now_rank != "訓練兵"){
							Crypt.SetString("jeanMission", "complete");
							yield return StartCoroutine(charReleaseAnimation("ジャンダッシュ1"));
							rank_level_changed = true;
					}
		
					// release rivay?
					if(Crypt.GetString("rivayMission", "locked") != "complete"){
							if(now_rank == "兵士長" || now_rank == "団長" || now_rank == "司令官"){
									Crypt.SetString("rivayMission", "complete");
									yield return StartCoroutine(charReleaseAnimation("リヴァイダッシュ1"));
									rank_level_changed = true;
							}
					}

					// release ani?
					string myAniMission = Crypt.GetString("aniMission", "locked");
					if(myAniMission == "locked" && now_rank != "訓練兵" && now_rank != "兵士" && now_rank != "班長"){
							Crypt.SetString("aniMission", "can_challenge");
							audio.PlayOneShot(rankupSE);
							ButtonLooksReflesh();
							
							Vector3 defscale = char4ButtonMission.transform.localScale;
							float i = 8f;
							// The factor falls by ten per second, so the zoom lasts about 0.7 s;
							// the last frame can leave the factor below 1, which the assignment
							// after the loop corrects.
							while(i > 1){
									i -= Time.deltaTime * 10;
									char4ButtonMission.transform.localScale = defscale * i;
									yield return 0;
							}
							char4ButtonMission.transform.localScale = defscale;
							rank_level_changed = true;
					}
					// Whenever the saved state is "just_complete", it is promoted to "complete"
					// and the release animation plays.
					if(Crypt.GetString("aniMission", "locked") == "just_complete"){
							Crypt.SetString("aniMission", "complete");
							yield return StartCoroutine(charReleaseAnimation("アニダッシュ1"));
							rank_level_changed = true;
					}
					
					// release hanji?
					
					// 憲兵団と協力するルートを3章まで取得してCOMPLETE！
					if(Crypt.GetString("hanjiMission", "locked") == "locked"){
							bool isStage3FullCleared = true;
							for(int i = 21 ; i <= 35 ; i++){
									if(Crypt.GetInt("StoryStage" + i + "char1", 0) == 0 
									   || Crypt.GetInt("StoryStage" + i + "char2", 0) == 0
									   || Crypt.GetInt("StoryStage" + i + "char3", 0) == 0
									   || Crypt.GetInt("StoryStage" + i + "char4", 0) == 0
									   ){
											isStage3FullCleared = false;
											break;
									}
							}
						
							// "just_complete" is only an intermediate state here; the block below
							// turns it into "complete" during the same pass.
							if(isStage3FullCleared == true){
								Crypt.SetString("hanjiMission", "just_complete");
							}
					}
					
					if(Crypt.GetString("hanjiMission", "locked") == "just_complete"){
							Debug.Log("asdfasdfasdfadfsdadfasdfasfasdfsadfasdf");
							Crypt.SetString("hanjiMission", "complete");
							yield return StartCoroutine(charReleaseAnimation("ハンジダッシュ1"));
							rank_level_changed = true;
					}

				
				// Not awaited, so the upload continues while startProc finishes.
				if(rank_level_changed == true){
						StartCoroutine(logToServer());
				}
		
				startProcEnd = true;

		}

				yield return 0;
				
		}
		
		/// <summary>
		/// Hides the rank notice early; startProc also hides it after its three-second wait.
		/// </summary>
		public void hideLevelupNotice(){
				levelupNotice.SetActive(false);
		}
		
		/// <summary>
		/// Hides the notice that charReleaseAnimation shows, before its own three-second timer
		/// ends.
		/// </summary>
		public void hideLCharReleaseNotice(){
				CharReleaseNotice.SetActive(false);
		}



		/// <summary>
		/// Sets each character button from its saved unlock state; any value other than "complete",
		/// including an unset key, counts as locked. The second character's state is read from
		/// plain PlayerPrefs while the others go through Crypt.
		/// </summary>
		public void ButtonLooksReflesh (){

				if(PlayerPrefs.GetString("mikasaMission") == "complete"){
						char2Button.SetActive(true);					
						char2ButtonUnlock.SetActive(false);
				}else{					
						char2Button.SetActive(false);
						char2ButtonUnlock.SetActive(true);
				}
				
				if(Crypt.GetString("jeanMission") == "complete"){
						char3Button.SetActive(true);
						char3ButtonUnlock.SetActive(false);
				}else{					
						char3Button.SetActive(false);
						char3ButtonUnlock.SetActive(true);
				}
			
				// Three states: "complete" shows the playable button, "can_challenge" the mission
				// button, and any other value the locked button.
				if(Crypt.GetString("aniMission") == "complete"){
						char4Button.SetActive(true);
						char4ButtonMission.SetActive(false);
						char4ButtonUnlock.SetActive(false);
				}else if(Crypt.GetString("aniMission") == "can_challenge"){
						char4Button.SetActive(false);
						char4ButtonMission.SetActive(true);
						char4ButtonUnlock.SetActive(false);
				}else{					
						char4Button.SetActive(false);
						char4ButtonMission.SetActive(false);
						char4ButtonUnlock.SetActive(true);
				}
				
				if(Crypt.GetString("rivayMission") == "complete"){
						char5Button.SetActive(true);
						char5ButtonUnlock.SetActive(false);
				}else{					
						char5Button.SetActive(false);
						char5ButtonUnlock.SetActive(true);
				}
				
				if (Crypt.GetString ("hanjiMission") == "complete") {
						char6Button.SetActive (true);
						char6ButtonUnlock.SetActive (false);
				} else {					
						char6Button.SetActive (false);
						char6ButtonUnlock.SetActive (true);
				}
				
				
		}
		
		
		
		/// <summary>
		/// Rewrites every label from the saved values; each text change is followed by Commit to
		/// apply it to the mesh.
		/// </summary>
		public void dispInfoReflesh (){
				// The name and the saved rank are joined with no separator; both fall back to
				// fixed defaults when unset.
				playername.GetComponent<tk2dTextMesh>().text = 
						PlayerPrefs.GetString("myName" , "ななしのエレン") 
						+ Crypt.GetString("myRank" , "訓練兵");
				playername.GetComponent<tk2dTextMesh>().Commit ();
				
				totalscore.GetComponent<tk2dTextMesh>().text = Crypt.GetInt("myScoreLVUPTotal" , 0).ToString();
				totalscore.GetComponent<tk2dTextMesh>().Commit ();
				
				// check_rank_next works from the saved rank, so this count matches the bands only
				// after startProc has saved a new rank.
				rankNext.GetComponent<tk2dTextMesh>().text = check_rank_next().ToString();
				rankNext.GetComponent<tk2dTextMesh>().Commit ();
				
				char1lv.GetComponent<tk2dTextMesh>().text = Crypt.GetInt("c1lv" , 0).ToString();
				char1lv.GetComponent<tk2dTextMesh>().Commit ();
				
				if(PlayerPrefs.GetString("mikasaMission") == "complete"){
						char2lv.GetComponent<tk2dTextMesh>().text = Crypt.GetInt("c2lv" , 0).ToString();
						char2lv.GetComponent<tk2dTextMesh>().Commit ();
				}
				if(Crypt.GetString("jeanMission") == "complete"){
						char3lv.GetComponent<tk2dTextMesh>().text = Crypt.GetInt("c3lv" , 0).ToString();
						char3lv.GetComponent<tk2dTextMesh>().Commit ();
				}
				if(Crypt.GetString("aniMission") == "complete"){
						char4lv.GetComponent<tk2dTextMesh>().text = Crypt.GetInt("c4lv" , 0).ToString();
						char4lv.GetComponent<tk2dTextMesh>().Commit ();
				}
				if(Crypt.GetString("rivayMission") == "complete"){
						char5lv.GetComponent<tk2dTextMesh>().text = Crypt.GetInt("c5lv" , 0).ToString();
						char5lv.GetComponent<tk2dTextMesh>().Commit ();
				}
				if(Crypt.GetString("hanjiMission") == "complete"){
						char6lv.GetComponent<tk2dTextMesh>().text = Crypt.GetInt("c6lv" , 0).ToString();
						char6lv.GetComponent<tk2dTextMesh>().Commit ();
				}
				
				// Level 10 is the cap of check_char_levelup, so it shows the max sprite instead of
				// a count; below it the text is the remaining points, e.g. level 5 with total 1250
				// shows 750.
				int total = Crypt.GetInt("c1total" , 0);
				int  level = Crypt.GetInt("c1lv" , 0);
				if(level == 10){
						char1levelupNext.GetComponent<tk2dTextMesh>().text = string.Empty;
						char1levelupNext.GetComponent<tk2dTextMesh>().Commit ();
						char1levelupNextBack.GetComponent<tk2dSprite>().SetSprite("LvMAX");
				}else{
						char1levelupNext.GetComponent<tk2dTextMesh>().text = check_char_levelup_next(level , total).ToString();
						char1levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}
				
				// Same pattern for characters two to six; their remaining-points labels are
				// written even while the character is locked.
				total = Crypt.GetInt("c2total" , 0);
				level = Crypt.GetInt("c2lv" , 0);
				if(level == 10){
						char2levelupNextBack.GetComponent<tk2dSprite>().SetSprite("LvMAX");
						char2levelupNext.GetComponent<tk2dTextMesh>().text = string.Empty;
						char2levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}else{
						char2levelupNext.GetComponent<tk2dTextMesh>().text = check_char_levelup_next(level , total).ToString();
						char2levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}
				
				total = Crypt.GetInt("c3total" , 0);
				level = Crypt.GetInt("c3lv" , 0);
				if(level == 10){
						char3levelupNextBack.GetComponent<tk2dSprite>().SetSprite("LvMAX");
						char3levelupNext.GetComponent<tk2dTextMesh>().text = string.Empty;
						char3levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}else{					
						char3levelupNext.GetComponent<tk2dTextMesh>().text = check_char_levelup_next(level , total).ToString();
						char3levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}
				
				total = Crypt.GetInt("c4total" , 0);
				level = Crypt.GetInt("c4lv" , 0);
				if(level == 10){
						char4levelupNextBack.GetComponent<tk2dSprite>().SetSprite("LvMAX");
						char4levelupNext.GetComponent<tk2dTextMesh>().text = string.Empty;
						char4levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}else{					
						char4levelupNext.GetComponent<tk2dTextMesh>().text = check_char_levelup_next(level , total).ToString();
						char4levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}
				
				total = Crypt.GetInt("c5total" , 0);
				level = Crypt.GetInt("c5lv" , 0);
				if(level == 10){
						char5levelupNextBack.GetComponent<tk2dSprite>().SetSprite("LvMAX");
						char5levelupNext.GetComponent<tk2dTextMesh>().text = string.Empty;
						char5levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}else{					
						char5levelupNext.GetComponent<tk2dTextMesh>().text = check_char_levelup_next(level , total).ToString();
						char5levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}
				
				total = Crypt.GetInt("c6total" , 0);
				level = Crypt.GetInt("c6lv" , 0);
				if(level == 10){
						char6levelupNextBack.GetComponent<tk2dSprite>().SetSprite("LvMAX");
						char6levelupNext.GetComponent<tk2dTextMesh>().text = string.Empty;
						char6levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}else{					
						char6levelupNext.GetComponent<tk2dTextMesh>().text = check_char_levelup_next(level , total).ToString();
						char6levelupNext.GetComponent<tk2dTextMesh>().Commit ();
				}
				
		}
		
		// "bonus" animation
		private IEnumerator BonusProc(int bonustype, int bonuscount) {
				
				
				// Types 1 to 6 add bonuscount to one character's total and then to the overall
				// total, each after its effect animation; types 10 to 13 unlock a character; any
				// other type does nothing.
				switch(bonustype){
				// The first character has no unlock check, matching ButtonLooksReflesh, which
				// never shows it as locked.
				case 1 : 
						yield return StartCoroutine(char1BonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
						Crypt.SetInt("c1total", bonuscount + Crypt.GetInt("c1total" , 0));
						dispInfoReflesh();
						yield return StartCoroutine(totalBonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
						Crypt.SetInt("myScoreLVUPTotal", bonuscount + Crypt.GetInt("myScoreLVUPTotal", 0));
						dispInfoReflesh();
						break;
				// For characters two to six the bonus is paid only if the character is already
				// unlocked; otherwise nothing is added and, since startProc still clears the key,
				// it is not kept for later.
				case 2 :
						if(PlayerPrefs.GetString("mikasaMission") == "complete"){
								yield return StartCoroutine(char2BonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("c2total", bonuscount + Crypt.GetInt("c2total" , 0));
								dispInfoReflesh();
								yield return StartCoroutine(totalBonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("myScoreLVUPTotal", bonuscount + Crypt.GetInt("myScoreLVUPTotal", 0));
								dispInfoReflesh();
						}
						break;
				case 3 : 
						if(Crypt.GetString("jeanMission") == "complete"){
								yield return StartCoroutine(char3BonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("c3total", bonuscount + Crypt.GetInt("c3total" , 0));
								dispInfoReflesh();
								yield return StartCoroutine(totalBonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("myScoreLVUPTotal", bonuscount + Crypt.GetInt("myScoreLVUPTotal", 0));
								dispInfoReflesh();
						}
						break;
				case 4 : 
						if(Crypt.GetString("aniMission") == "complete"){
								yield return StartCoroutine(char4BonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("c4total", bonuscount + Crypt.GetInt("c4total" , 0));
								dispInfoReflesh();
								yield return StartCoroutine(totalBonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("myScoreLVUPTotal", bonuscount + Crypt.GetInt("myScoreLVUPTotal", 0));
								dispInfoReflesh();
						}
						break;
				case 5 : 
						if(Crypt.GetString("rivayMission") == "complete"){
								yield return StartCoroutine(char5BonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("c5total", bonuscount + Crypt.GetInt("c5total" , 0));
								dispInfoReflesh();
								yield return StartCoroutine(totalBonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("myScoreLVUPTotal", bonuscount + Crypt.GetInt("myScoreLVUPTotal", 0));
								dispInfoReflesh();
						}
						break;
				case 6 : 
						if(Crypt.GetString("hanjiMission") == "complete"){
								yield return StartCoroutine(char6BonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("c6total", bonuscount + Crypt.GetInt("c6total" , 0));
								dispInfoReflesh();
								yield return StartCoroutine(totalBonusEffect.GetComponent<BonusEffect>().StartBonusEffect());
								Crypt.SetInt("myScoreLVUPTotal", bonuscount + Crypt.GetInt("myScoreLVUPTotal", 0));
								dispInfoReflesh();
						}
						break;
				// 報酬ボーナスキタコレ
				case 10 : 
						// Unlock rewards play the release animation before saving "complete",
						// whereas startProc saves first; nothing happens if the character is
						// already unlocked.
						if(PlayerPrefs.GetString("mikasaMission") != "complete"){
							yield return StartCoroutine(charReleaseAnimation("ミカサダッシュ1"));
							PlayerPrefs.SetString("mikasaMission" , "complete");
							ButtonLooksReflesh();
							dispInfoReflesh();
							rank_level_changed = true;
						}
						break;
				case 11 : 
						if(Crypt.GetString("jeanMission") != "complete"){
								yield return StartCoroutine(charReleaseAnimation("ジャンダッシュ1"));
								Crypt.SetString("jeanMission" , "complete");
								ButtonLooksReflesh();
								dispInfoReflesh();				
								rank_level_changed = true;
						}
						break;
				case 12 : 
						if(Crypt.GetString("aniMission") != "complete"){
								yield return StartCoroutine(charReleaseAnimation("アニダッシュ1"));
								Crypt.SetString("aniMission" , "complete");
								ButtonLooksReflesh();
								dispInfoReflesh();				
								rank_level_changed = true;
						}
						break;
				case 13 : 
						if(Crypt.GetString("rivayMission") != "complete"){
								yield return StartCoroutine(charReleaseAnimation("リヴァイダッシュ1"));
								Crypt.SetString("rivayMission" , "complete");
								ButtonLooksReflesh();
								dispInfoReflesh();				
								rank_level_changed = true;
						}
						break;
						
				}
				
		}
		
		
		
		/// <summary>
		/// Waits 0.2 s, starts a fade-in of about 0.8 s, raises the sprite 70 units and then 10
		/// more, and only then returns; the final 40-unit rise and the fade-out are not awaited, so
		/// the next step of startProc overlaps them. GoTo steps 3.0 units per frame for the first
		/// rise (about 24 frames) and 0.2 for the second (50 frames).
		/// </summary>
		private IEnumerator levelupAnimation(GameObject o) {
				
				yield return new WaitForSeconds (0.2f);
				
				audio.PlayOneShot (levelupSE);
				StartCoroutine(GoAlpha255(o.GetComponent<tk2dSprite>(), 0.4f, null));
				
				yield return StartCoroutine(GoTo( o, o.transform.position + Vector3.up * 70, 3.0f));
				yield return StartCoroutine(GoTo( o, o.transform.position + Vector3.up * 10, 0.2f));
				StartCoroutine(GoTo( o, o.transform.position + Vector3.up * 40, 3.0f));
				StartCoroutine(GoAlpha0(o.GetComponent<tk2dSprite>(), 0.2f, null));
				
				yield return 0;
		}
		/// <summary>
		/// Shows the release notice with the given sprite for three seconds after a half-second
		/// pause; ButtonLooksReflesh runs while it shows, so in BonusProc, which saves the unlock
		/// afterwards, the buttons still show the old state until its own refresh.
		/// </summary>
		private IEnumerator charReleaseAnimation(string sprite_name) {
				
				yield return new WaitForSeconds (0.5f);
				
				CharReleaseNotice.SetActive (true);
				ReleaseChar.GetComponent<tk2dSprite>().SetSprite(sprite_name);
				audio.PlayOneShot (rankupSE);
				ButtonLooksReflesh();
				
				yield return new WaitForSeconds (3.0f);	
				CharReleaseNotice.SetActive (false);
				
		}
		
		private int __check_char_levelup(int t){
				if(t < 2){return 0;}
				if(t < 4){return 1;}
				if(t < 6){return 2;}
				if(t < 8){return 3;}
				if(t < 12){return 4;}
				if(t < 20){return 5;}
				if(t < 30){return 6;}
				if(t < 45){return 7;}
				if(t < 75){return 8;}
				if(t < 120){return 9;}
				return 10;
		}
		/// <summary>
		/// Maps a character total to a level from 0 to 10 with bands scaled by level_debug_param;
		/// e.g. 199 gives 0, 200 gives 1, 11999 gives 9 and 12000 or more gives 10. Negative totals
		/// give 0.
		/// </summary>
		private int check_char_levelup(int t){
				if(t < 2 * level_debug_param){return 0;}
				if(t < 4 * level_debug_param){return 1;}
				if(t < 6 * level_debug_param){return 2;}
				if(t < 8 * level_debug_param){return 3;}
				if(t < 12 * level_debug_param){return 4;}
				if(t < 20 * level_debug_param){return 5;}
				if(t < 30 * level_debug_param){return 6;}
				if(t < 45 * level_debug_param){return 7;}
				if(t < 75 * level_debug_param){return 8;}
				if(t < 120 * level_debug_param){return 9;}
				return 10;
		}
		/// <summary>
		/// Points still needed for the next level: the upper bound of nowlevel's band minus total.
		/// A total already past the bound gives zero or a negative number; level 10 or any value
		/// outside 0 to 9 gives 0.
		/// </summary>
		private int check_char_levelup_next(int nowlevel , int total){
				if(nowlevel == 0){return 2 * level_debug_param - total;}
				if(nowlevel == 1){return 4 * level_debug_param - total;}
				if(nowlevel == 2){return 6 * level_debug_param - total;}
				if(nowlevel == 3){return 8 * level_debug_param - total;}
				if(nowlevel == 4){return 12 * level_debug_param - total;}
				if(nowlevel == 5){return 20 * level_debug_param - total;}
				if(nowlevel == 6){return 30 * level_debug_param - total;}
				if(nowlevel == 7){return 45 * level_debug_param - total;}
				if(nowlevel == 8){return 75 * level_debug_param - total;}
				if(nowlevel == 9){return 120 * level_debug_param - total;}
				return 0;
				
		}
		
		/// <summary>
		/// Sums the six saved levels (0 to 60 when each stays within 0 to 10) and maps the sum to
		/// one of seven rank strings with limits 3, 7, 15, 25, 40 and 50; e.g. a sum of 10 gives
		/// the third string.
		/// </summary>
		private string check_rank(){
				
				int total_level = 0;
				total_level = Crypt.GetInt("c1lv" , 0) + 
						Crypt.GetInt("c2lv" , 0) + 
						Crypt.GetInt("c3lv" , 0) + 
						Crypt.GetInt("c4lv" , 0) + 
						Crypt.GetInt("c5lv" , 0) + 
						Crypt.GetInt("c6lv" , 0);
				if(total_level < 3){ return "訓練兵"; }
				if(total_level < 7){ return "兵士"; }
				if(total_level < 15){ return "班長"; }
				if(total_level < 25){ return "分隊長"; }
				if(total_level < 40){ return "兵士長"; }
				if(total_level < 50){ return "団長"; }
				return "司令官";
				
		}
		
		
		/// <summary>
		/// Uses the saved rank instead of recomputing it and returns that band's limit minus the
		/// current sum; e.g. with the first rank saved and a level sum of 1 it returns 2. The top
		/// rank or an unknown string gives 0.
		/// </summary>
		private int check_rank_next(){
				
				int total_level = 0;
				total_level = Crypt.GetInt("c1lv" , 0) + 
						Crypt.GetInt("c2lv" , 0) + 
						Crypt.GetInt("c3lv" , 0) + 
						Crypt.GetInt("c4lv" , 0) + 
						Crypt.GetInt("c5lv" , 0) + 
						Crypt.GetInt("c6lv" , 0);
				
				string myRank = Crypt.GetString("myRank" , "訓練兵");
				if(myRank == "訓練兵"){ return 3 - total_level ; }
				if(myRank == "兵士"){ return 7 - total_level ; }
				if(myRank == "班長"){ return 15 - total_level ; }
				if(myRank == "分隊長"){ return 25 - total_level ; }
				if(myRank == "兵士長"){ return 40 - total_level ; }
				if(myRank == "団長"){ return 50 - total_level ; }
				
				return 0;
				
		}
		
		/// <summary>
		/// Posts the saved progress as form fields; values kept by Crypt are sent in their stored
		/// form through GetRaw, while the computed level sum and the PlayerPrefs-held
		/// second-character state are passed through Crypt.Encrypt before sending.
		/// </summary>
		private IEnumerator logToServer(){
		
				WWWForm form = new WWWForm();
				
				form.AddField("myHash",PlayerPrefs.GetString("myHash"));
				form.AddField("totalscore_level",Crypt.GetRaw("myScoreLVUPTotal"));
				
				int totallevel = Crypt.GetInt("c1lv" , 0) + 
						Crypt.GetInt("c2lv" , 0) + 
						Crypt.GetInt("c3lv" , 0) + 
						Crypt.GetInt("c4lv" , 0) + 
						Crypt.GetInt("c5lv" , 0) + 
						Crypt.GetInt("c6lv" , 0);
				form.AddField("totallevel_level",Crypt.Encrypt(totallevel.ToString()));
				form.AddField("rank",Crypt.GetRaw("myRank"));
				
				form.AddField("char1score_level",Crypt.GetRaw("c1total"));
				form.AddField("char2score_level",Crypt.GetRaw("c2total"));
				form.AddField("char3score_level",Crypt.GetRaw("c3total"));
				form.AddField("char4score_level",Crypt.GetRaw("c4total"));
				form.AddField("char5score_level",Crypt.GetRaw("c5total"));
				form.AddField("char6score_level",Crypt.GetRaw("c6total"));
	form.AddField("mikasaMission",Crypt.Encrypt(PlayerPrefs.GetString("mikasaMission")));
					form.AddField("jeanMission",Crypt.GetRaw("jeanMission"));
				form.AddField("aniMission",Crypt.GetRaw("aniMission"));
				form.AddField("rivayMission",Crypt.GetRaw("rivayMission"));
			form.AddField("hanjiMission",Crypt.GetRaw("hanjiMission"));
				
				
				// The request carries the "version" preference as a query parameter; the coroutine
				// only waits for it to finish and does not read the response.
				WWW www = new WWW("http://ranking-server.example/shingekirittai/" + "ranktotal_update.php?" + "version=" + PlayerPrefs.GetString("version"),form);
				yield return www; // ランキング更新処理完了まで待つ
				
		}
		
		
		/// <summary>
		/// Moves g toward end by at most sec units per frame, so sec is a step length, not a
		/// duration; MoveTowards lands exactly on end once within one step, which ends the loop.
		/// </summary>
		public IEnumerator GoTo(GameObject g ,Vector3 end ,float sec ){
				
				float aTime = 0;
				
				while(g.transform.position != end){
						aTime += Time.deltaTime ;
						g.transform.position = Vector3.MoveTowards(g.transform.position , end , sec);
						yield return 0;
				}
				
				
				yield return 0;
		}
		
		/// <summary>
		/// Lowers alpha from 1 toward 0; aTime grows by half the frame time, so the fade takes
		/// about twice sec, e.g. 0.4 s for sec 0.2. cb, if given, runs after the fade.
		/// </summary>
		public IEnumerator GoAlpha0(tk2dSprite sprite , float sec , Action cb){
				
				float aTime = 0;
				while(aTime < sec){
						aTime += Time.deltaTime /2 ;
						sprite.color = new Color(sprite.color.r ,sprite.color.g ,sprite.color.b , 1 - aTime/sec);
						yield return 0;
				}
				if(cb != null) {cb();}
				yield return 0;
		}
		
		/// <summary>
		/// Mirror of GoAlpha0 that raises alpha from 0 toward 1 over about twice sec;
		/// levelupAnimation's 0.4 gives about 0.8 s.
		/// </summary>
		public IEnumerator GoAlpha255(tk2dSprite sprite , float sec , Action cb){
				
				float aTime = 0;
				while(aTime < sec){
						aTime += Time.deltaTime /2 ;
						sprite.color = new Color(sprite.color.r ,sprite.color.g ,sprite.color.b , aTime/sec);
						yield return 0;
				}
				if(cb != null) {cb();}
				yield return 0;
		}
		
		
		private void wait(float sec , Action cb){
				StartCoroutine(myWaitForSeconds(sec , cb ));
		}
		
		private IEnumerator myWaitForSeconds(float sec ,Action cb ){
				yield return new WaitForSeconds(sec);
				if(cb != null) cb();
		}


}
