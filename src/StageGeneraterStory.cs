/*
 * Spawns the next story stage segment ahead of the player and the giants that fill it, then
 * destroys itself once the destroy marker passes that segment's end. Update compares the player's
 * x with a generation point fixed in Start. Crossing it once instantiates the stage prefab at the
 * end marker and, outside fever, starts the genGiant coroutine. The OnFever, IsFever and EndFever
 * messages set the shared onFever and feverEnemyGene flags, which Update reads to clear enemies
 * and spawn one burst of fever giants. Giant choice depends on a stored giant mode and, for mode
 * 99, on counts held by GameManagerStory.
 */
using UnityEngine;
using System.Collections;

public class StageGeneraterStory : MonoBehaviour {

	private GameObject player; // player
	public GameObject stageGenePoint; // ステージ生成地点
	private GameObject stageDestroy; // ステージ削除地点 
	private GameObject stage; // Stage
	private GameObject enemy; // Enemy
	public GameObject navi; // ギガースパネル
	public GameObject stageEnd; // ステージ生成地点
	/// <summary>
	/// Set once, so each generator spawns at most one following stage.
	/// </summary>
	private bool isGenStage; // ステージ生成フラグ
	public bool onFever; // フィーバーフラグ
	/// <summary>
	/// Update spawns the fever burst only while this is false; it becomes true after the burst, or
	/// at once when fever starts through IsFever.
	/// </summary>
	private bool feverEnemyGene; // フィーバー時の大量生成フラグ
	private int stageNum; // 進撃ステージ数
	private int enemyNum; // 生成大巨人の個体差

	// マネージャ用
	public Vector3 playerPos; // プレイヤーポス
	public Vector3 stageGenPos; // 生成地点ポス
	public Vector3 stageDestroyPos; // ステージ削除地点ポス
	public Vector3 stageEndPos; // ステージ生成地点ポス
	public GameObject poteto;
	public GameObject nextStage;

	int mode; //ゲームモード
	float mutantTimer; //ミュータントリスポンタイマー
	public GameManagerStory manager;
	public string enemyName;

	/// <summary>
	/// Number of giants in one fever burst; Start raises it to 50 for Rivay and 35 for Hanji.
	/// </summary>
	public int FeverGiantCount = 25;
	public int GiantGenCount = 1;
	public int MultiGiantRaito = 2;
	public Vector3 lastGiantGroupPos = Vector3.zero;

	void Awake () {
	}
	void Start () {
		stageDestroy = GameObject.Find("StageDestroy");
		stageNum = Random.Range (1, 4);
		// The prefab is loaded before the castle toggle further down, so this generator still uses
		// the value stored before it ran.
		stage=(GameObject)Resources.Load(Crypt.GetString ("StoryStage", "StageStoryTown"));
		navi=GameObject.Find("Caution");
		player = GameObject.FindGameObjectWithTag("Player");

		mode=PlayerPrefs.GetInt("Mode");

		playerPos=player.transform.position;
		// Only playerPos and stageDestroyPos are refreshed in Update; the generation and end
		// positions stay as read here.
		stageGenPos=stageGenePoint.transform.position;
		stageEndPos=stageEnd.transform.position;
		stageDestroyPos=stageDestroy.transform.position;
		isGenStage=false;
		player.SendMessage("IsFever",gameObject);
			 

		if (PlayerPrefs.GetString ("Char") == "Rivay") {
			FeverGiantCount = 50;
		}
		if (PlayerPrefs.GetString ("Char") == "Hanji") {
			FeverGiantCount = 35;
		}

		manager = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameManagerStory> ();
		// Swaps the stored stage between the two Utgard castle prefabs after this generator has
		// loaded its own, so the next generator loads the other one.
		if (Crypt.GetString ("StoryStage", "StageStoryTown") == "StageStoryUtgardCastle") {
			Crypt.SetString ("StoryStage", "StageStoryUtgardCastle2");
		} else if (Crypt.GetString ("StoryStage", "StageStoryTown") == "StageStoryUtgardCastle2") {
			Crypt.SetString ("StoryStage", "StageStoryUtgardCastle");
		}
	}
	
	// Update is called once per frame
	void Update () {

		playerPos=player.transform.position;
		stageDestroyPos=stageDestroy.transform.position;

		// ステージの生成
		if (playerPos.x>stageGenPos.x && !isGenStage) {
			isGenStage=true;
			nextStage=(GameObject)Instantiate (stage, stageEndPos, transform.rotation);
			// During fever no regular giant is started for this segment.
			if(!onFever) StartCoroutine(genGiant (mode));
		}

		if(onFever && !feverEnemyGene) {
			// 生成済み大巨人の削除
			GameObject[] removeEnemy = GameObject.FindGameObjectsWithTag("Enemy");
			foreach(GameObject p in removeEnemy){
				Destroy(p);
			}

			enemy = (GameObject)Resources.Load("Giant0");

			navi.SendMessage("Caution","Fever"); // ギガースパネル
			// Burst giants line up ahead of the player, 350 apart, starting 800 out: i=0 gives
			// player x+800 and i=1 gives x+1150; y and z come from the prefab.
			for(int i=0;i<FeverGiantCount;i++) {
				Instantiate (enemy, new Vector3(player.transform.position.x,enemy.transform.position.y,enemy.transform.position.z)+Vector3.right*450.0f + Vector3.right*350.0f*(i+1), transform.rotation);
			}

			// Keeps the burst to one per OnFever.
			feverEnemyGene = true;

		}

		// ステージの削除
		if (stageDestroyPos.x>stageEndPos.x) {
			Destroy(gameObject);
		}
	
	}

	/// <summary>
	/// Starts fever with a pending burst that the next Update spawns.
	/// </summary>
	void OnFever () {
		onFever=true;
		feverEnemyGene=false;
	}

	/// <summary>
	/// Marks fever as active without queuing a burst.
	/// </summary>
	void IsFever () {
		onFever=true;
		feverEnemyGene=true;
	}

	/// <summary>
	/// Ends fever and removes every Enemy-tagged object, including regular giants.
	/// </summary>
	void EndFever () {
		onFever=false;

		GameObject[] oldFeverGiants = GameObject.FindGameObjectsWithTag ("Enemy");
		foreach (GameObject g in oldFeverGiants) {
			Destroy (g);
		}
	}

	/// <summary>
	/// Picks a prefab name from the stored giant mode, waiting across frames in mode 99, then
	/// spawns that giant past the stage end and alerts the panel.
	/// </summary>
	IEnumerator genGiant (int mode){
		int r = Random.Range (0,100);

		int giant_mode = Crypt.GetInt ("StoryGiantMode", 1);
		if (giant_mode == 1) {
			// Range(0,100) % 3 yields 0 for 34 of the 100 values and 1 or 2 for 33 each.
			enemyNum=Random.Range (0,100) % 3;
			enemyName="Giant" + enemyNum;
		}
		if (giant_mode == 2) {
			enemyNum=Random.Range (0,100) % 3;
			enemyName="TrainGiant" + enemyNum;
		}
		if (giant_mode == 3) {
			// Cumulative thresholds give Giant4 10%, Giant3 10%, Giant2 20%, Giant1 30% and Giant0
			// 30%.
			if ( r < 10) {
				enemyNum=4;
			} else if ( r < 20) {
				enemyNum=3;
			} else if ( r < 40) {
				enemyNum=2;
			} else if ( r < 70) {
				enemyNum=1;
			} else if ( r < 100) {
				enemyNum=0;
			}
			enemyName="Giant" + enemyNum;
		}
		if (giant_mode == 5) {
			// Giant3 is left out here: Giant4 20%, Giant2 20%, Giant1 30%, Giant0 30%.
			if (r < 20) {
				enemyNum=4;
			} else if (r < 40) {
				enemyNum=2;
			} else if (r < 70) {
				enemyNum=1;
			} else if (r < 100) {
				enemyNum=0;
			}
			enemyName = "Giant" + enemyNum;
		}

		//全部いるGiantModeの時は巨人出現確率を固定するために
		if (giant_mode == 99) {
			// Each outer pass flips between the manager's remaining counts and the stored ratios,
			// and falls back to another flip when the chosen source is empty.
			bool selected = false;
			while (!selected) {
				enemyName = string.Empty;
				//出現する巨人がなくなっていたら終了(リザルト終了ボタン見えないので)
				if (manager.GiantCount [0] == 0 && 
					manager.GiantCount [1] == 0 && 
					manager.GiantCount [2] == 0 && 
					manager.GiantCount [3] == 0 && 
					manager.GiantCount [4] == 0 && 
					manager.GiantCount [5] == 0 && 
					manager.GiantCount [6] == 0 && 
					Crypt.GetInt ("Giant0Ratio", 0) == 0 && 
					Crypt.GetInt ("Giant1Ratio", 0) == 0 && 
					Crypt.GetInt ("Giant2Ratio", 0) == 0 && 
					Crypt.GetInt ("Giant3Ratio", 0) == 0 && 
					Crypt.GetInt ("Giant4Ratio", 0) == 0 && 
					Crypt.GetInt ("Giant5Ratio", 0) == 0 && 
					Crypt.GetInt ("Giant6Ratio", 0) == 0 ) {
						Debug.Log ("giant_mode:99  not exist all");
						// Leaves without spawning and before the story counter is incremented.
						yield break;
				}

				//GiantCountで指定するか,Ratioで指定するか決定する
				int which = Random.Range (0, 2);

				//GiantCountで確定する
				if (which == 0) {
					Debug.Log ("giant_mode:99  GiantCount Check");

					//GiantCountがなくなっていたら(=1回も選ばれなかったらGiantRatioで選ぶ)
					if (manager.GiantCount [0] == 0 && 
						manager.GiantCount [1] == 0 && 
						manager.GiantCount [2] == 0 && 
						manager.GiantCount [3] == 0 && 
						manager.GiantCount [4] == 0 && 
						manager.GiantCount [5] == 0 && 
						manager.GiantCount [6] == 0) {
						Debug.Log ("giant_mode:99  not exist GiantCount");
						continue;
					}

					// Tries random indices 0 to 6, one per frame, until one has a positive count,
					// which it then uses up.
					while (!selected) {
						r = Random.Range (0, 7);
						Debug.Log ("giant_mode:99  check GiantCount" + r + " count=" + manager.GiantCount[r]);
						if (manager.GiantCount [r] > 0) {
							enemyName = "Giant" + r;
							manager.GiantCount [r]--;
							selected = true;
							Debug.Log ("giant_mode:99  make Giant" + r + " count=" + manager.GiantCount[r]);
						}
						yield return 0;
					}
								

				//GiantRatioで確定する
				} else {
					Debug.Log ("giant_mode:99  GiantRatio Check");

					//GiantRatioがあるかチェックして、1回も選ばれなかったらGiantCountに戻る
					if (Crypt.GetInt ("Giant0Ratio", 0) == 0 && 
						Crypt.GetInt ("Giant1Ratio", 0) == 0 && 
						Crypt.GetInt ("Giant2Ratio", 0) == 0 && 
						Crypt.GetInt ("Giant3Ratio", 0) == 0 && 
						Crypt.GetInt ("Giant4Ratio", 0) == 0 && 
						Crypt.GetInt ("Giant5Ratio", 0) == 0 && 
						Crypt.GetInt ("Giant6Ratio", 0) == 0 ) {
							Debug.Log ("giant_mode:99  not exist GiantRatio");
							continue;
					}

					// Each pass rolls 1 to 10 for each giant, so a ratio of 3 passes with chance
					// 3/10. When several pass, the last one checked wins, and a pass with no match
					// waits a frame and rolls again.
					while (!selected) {
						r = Random.Range (1,11);
						if (Crypt.GetInt ("Giant0Ratio", 0) >= r) {
							Debug.Log ("giant_mode:99  make Giant0 r=" + r);
							enemyName = "Giant0";
							selected = true;
						}

						r = Random.Range (1,11);
						if (Crypt.GetInt ("Giant1Ratio", 0) >= r) {
							Debug.Log ("giant_mode:99  make Giant1 r=" + r);
							enemyName = "Giant1";
							selected = true;
						}

						r = Random.Range (1,11);
						if (Crypt.GetInt ("Giant2Ratio", 0) >= r) {
							Debug.Log ("giant_mode:99  make Giant2 r=" + r);
							enemyName = "Giant2";
							selected = true;
						}

						r = Random.Range (1,11);
						if (Crypt.GetInt ("Giant3Ratio", 0) >= r) {
							Debug.Log ("giant_mode:99  make Giant3 r=" + r);
							enemyName = "Giant3";
							selected = true;
						}

						r = Random.Range (1,11);
						if (Crypt.GetInt ("Giant4Ratio", 0) >= r) {
							Debug.Log ("giant_mode:99  make Giant4 r=" + r);
							enemyName = "Giant4";
							selected = true;
						}

						r = Random.Range (1,11);
						if (Crypt.GetInt ("Giant5Ratio", 0) >= r) {
							Debug.Log ("giant_mode:99  make Giant5 r=" + r);
							enemyName = "Giant5";
							selected = true;
						}

						r = Random.Range (1,11);
						if (Crypt.GetInt ("Giant6Ratio", 0) >= r) {
							Debug.Log ("giant_mode:99  make Giant6 r=" + r);
							enemyName = "Giant6";
							selected = true;
						}

						yield return 0;
					}

				}

				yield return 0;
			}
		}
		//全部いるGiantModeの時は巨人出現確率を固定するために (ここまで)



		//進撃での大巨人の名前を001化に対応するために補正
		if (enemyName == "Giant0") {
			// Applies in every mode, so a Giant0 pick loads YoppiGiant instead.
			enemyName = "YoppiGiant";
		}


		//ストーリー専用
		Crypt.SetInt ("StoryGenGiantCount",Crypt.GetInt ("StoryGenGiantCount",1) + 1);


		//プレハブをスタートに戻した時に無くならないように
		if (!manager.checkGameStatus ()) {
			yield break;
		}

		enemy = (GameObject)Resources.Load(enemyName);

		if (enemyName == "Giant3") {
			// Giant3 uses the player's current height instead of the prefab's; both branches shift
			// the prefab's x by the stage end's x.
			Instantiate (enemy, new Vector3(enemy.transform.position.x, playerPos.y, enemy.transform.position.z)+ stageEndPos.x * Vector3.right, transform.rotation);
		}
		else {
			Instantiate (enemy, enemy.transform.position + stageEndPos.x * Vector3.right , transform.rotation);
		}


		// Alerts the panel with the loaded prefab's name.
		navi.SendMessage("Caution",enemy.name); // ギガースパネル

		yield return 0;
	
	}

	public void setLastGiantGroupPos(Vector3 p) {
		lastGiantGroupPos = p;
	}
}
