/*
 * Runs one stage segment. When the player passes stageGenePoint, it instantiates the next segment
 * at stageEnd and, outside fever, starts genGiant to spawn one titan ahead and raise a Caution
 * warning. Fever messages switch it between that normal spawning and a single wave of fever
 * titans. EndFever clears all enemies. The segment destroys itself once the StageDestroy marker
 * passes its end.
 */
using System;
using System.Collections;
using UnityEngine;

//次のステージを「生成」するScript

//敵を生成する時にカメラに警告表示を起こす
public class StageGenerater : MonoBehaviour {

	private GameObject player;
	public GameObject stageGenePoint;
	private GameObject stageDestroy;

	private GameObject stage;
	private GameObject enemy;

	public GameObject navi;
	public GameObject stageEnd;
	
	private bool isGenStage;
	public bool onFever;	//フィーバーモード中かどうか
	
	private bool feverEnemyGene;	//フィバーモード中の敵を生成したかどうか
	
	private int stageNum;
	/// <summary>
	/// Kept one above ScoreManager's values (25/24, 50/49, 35/34). ScoreManager ends fever on kill
	/// FeverGiantCount + 1 of its own value, which equals the number spawned here.
	/// </summary>
	public int FeverGiantCount = 25;
	private int enemyNum;
	
	public Vector3 playerPos;	//プレイヤーの位置
	public Vector3 stageGenPos;	//次ステージをセットする位置
	public Vector3 stageDestroyPos;	//ステージを破壊する地点
	public Vector3 stageEndPos;	//ステージの末尾位置
	public Vector3 lastGiantGroupPos = Vector3.zero;
	
	public GameObject poteto;

	public GameObject nextStage;
	
	private int mode;
	
	//どのくらいの間隔でMutantを出現させるか
	private float mutantTimer;
	public int GiantGenCount = 1;
	public int MultiGiantRaito = 2;
	public string enemyName;
	
	private void Awake(){

	}

	//ステージスクリプト生成時
	private void Start () {
		
		stageDestroy = GameObject.Find("StageDestroy");
		
		stageNum = UnityEngine.Random.Range(1, 4);

		if(PlayerPrefs.GetString("Char") == "Rivay") {
			// Rivay gets the sunset variant of the segment prefab.
			stage = (GameObject)Resources.Load("Stage1Sunset");
		}else{
			stage = (GameObject)Resources.Load("Stage1");
		}

		navi = GameObject.Find("Caution");
		player = GameObject.FindGameObjectWithTag("Player");
		
		mode = PlayerPrefs.GetInt("Mode");
		
		playerPos = player.transform.position;
		stageGenPos = stageGenePoint.transform.position;
		stageEndPos = stageEnd.transform.position;
		stageDestroyPos = stageDestroy.transform.position;

		isGenStage = false;
		
		// Hands this segment's GameObject to the player's IsFever handler. The local IsFever marks
		// fever as on without spawning a new wave.
		player.SendMessage("IsFever", gameObject);
		
		if(PlayerPrefs.GetString("Char") == "Rivay") {
			FeverGiantCount = 50;
		}
		if(PlayerPrefs.GetString("Char") == "Hanji") {
			FeverGiantCount = 35;
		}
	}

	void Update() {
		playerPos = player.transform.position;
		stageDestroyPos = stageDestroy.transform.position;
		
		if (playerPos.x > stageGenPos.x && isGenStage == false) {
			// Ensures this segment generates its successor only once.
			isGenStage = true;

			//ステージを生成する
			nextStage = (GameObject)Instantiate(stage, stageEndPos, transform.rotation);

			//フィーバーモード起動していないときは...
			if (onFever != true) {
				
				 StartCoroutine(genGiant(mode));
				
			}
		}

		//フィーバーモードになったら,敵を減らす,一回のみ実行
		if (onFever  == true && feverEnemyGene == false) {
			//すでにあるやつを一掃する
			GameObject[] obj = GameObject.FindGameObjectsWithTag("Enemy");
			foreach (GameObject enemyA in obj) {
				Destroy(enemyA);
			}
			//敵をスポーンさせる
			enemy = (GameObject)Resources.Load("Giant0");
			
			navi.SendMessage ("Caution", "Fever");
			
			// Titans are laid out in a row ahead of the player: i = 0 sits at +800 (450 + 350), i
			// = 1 at +1150, and so on in 350-unit steps. Their y and z come from the Giant0
			// prefab.
			for (int i = 0; i < FeverGiantCount; i ++) {
				Instantiate(enemy, 
					new Vector3(player.transform.position.x, enemy.transform.position.y, enemy.transform.position.z) + Vector3.right * 450.0f + Vector3.right * 350.0f * (i + 1),
					transform.rotation);
			}
			
			// Stops the wave from being spawned again on later frames until OnFever clears this
			// flag.
			feverEnemyGene = true;
		}
		
		//決められた位置へ行ったら..現在のステージを削除する
		if (stageDestroyPos.x > stageEndPos.x) {
			// Removes this segment once the StageDestroy marker's x passes this segment's end x.
			Destroy(gameObject);
		}
	}
	
	//プレイヤーにより送られる
	private void OnFever() {
		onFever = true;
		// Clearing feverEnemyGene makes the next Update destroy all enemies and spawn the fever
		// wave.
		feverEnemyGene = false;
	}
	
	private void IsFever() {
		onFever = true;
		feverEnemyGene = true;
	}
	
	//プレイヤーによって送られる　通常
	private void EndFever() {
		// Normal spawning resumes only when a later segment is generated, because genGiant starts
		// only in the generation step.
		onFever = false;
		
		//敵をすべて消去する
		GameObject[] obj = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject enemy in obj) {
			Destroy(enemy);
		}
	}

	private IEnumerator genGiant(int mode) {
		
		// r is used only in modes 1 to 3. In other modes, enemyName keeps whatever value it
		// already holds.
		int r = UnityEngine.Random.Range(0, 100);
		if (mode == 0) {
			// 0 to 99 modulo 3 gives Giant0 34 times in 100 and Giant1 and Giant2 33 times each.
			enemyNum = UnityEngine.Random.Range(0, 100) % 3;
			enemyName = "Giant" + enemyNum;
		} else if (mode == 1 || mode == 2 || mode == 3) {
			
			// The weights work out to 10% each for Giant4 and Giant3, 20% for Giant2, and 30% each
			// for Giant1 and Giant0.
			if (r < 10) {
				enemyNum = 4;
			} else if (r < 20) {
				enemyNum = 3;
			} else if (r < 40) {
				enemyNum = 2;
			} else if (r < 70) {
				enemyNum = 1;
			} else if (r < 100) {
				enemyNum = 0;
			}
			enemyName = "Giant" + enemyNum;
		}
		
		//yopiに差し替え!
		if (enemyName == "Giant0") {
			// After this swap, Giant0 itself appears only in fever waves.
			enemyName = "YoppiGiant";
		}
		
		enemy = (GameObject)Resources.Load(enemyName);
		
		if (enemyName == "Giant3") {
			// Giant3 is placed at the player's current height. Every other titan keeps its prefab
			// position shifted right by the stage end's x.
			Instantiate(enemy, new Vector3(enemy.transform.position.x, playerPos.y, enemy.transform.position.z) + stageEndPos.x * Vector3.right, transform.rotation);	
		} else {
			Instantiate(enemy, enemy.transform.position + stageEndPos.x * Vector3.right, transform.rotation);
		}
		navi.SendMessage("Caution", enemy.name);
		
		// All the work happens in the first step; this yield only ends the coroutine.
		yield return 0;
	}
	
	public void setLastGiantGroupPos(Vector3 p) {
		lastGiantGroupPos = p;
	}	
}
