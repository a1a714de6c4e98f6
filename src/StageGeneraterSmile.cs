/*
 * Stage generator for the Smile stage, loading the Stage1Smile segment. Outside fever, mode 0
 * spawns one of Giant0 to Giant2. Modes 1 to 3 use the weighted pick with Giant3 at the player's
 * height. Mode 4 spawns groups of SmileGiant titans through genTitanSmile. Fever handling, the
 * 25-titan wave and self-destruction match the other generators.
 */
using System;
using System.Collections;


using UnityEngine;

//次のステージを「生成」するScript

//敵を生成する時にカメラに警告表示を起こす
public class StageGeneraterSmile : MonoBehaviour {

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
	
	private void Awake(){

	}

	//ステージスクリプト生成時
	private void Start () {
		
		stageDestroy = GameObject.Find("StageDestroy");
		
		stageNum = UnityEngine.Random.Range(1, 4);

		stage = (GameObject)Resources.Load("Stage1Smile");

		navi = GameObject.Find("Caution");
		player = GameObject.FindGameObjectWithTag("Player");
		
		mode = PlayerPrefs.GetInt("Mode");
		
		playerPos = player.transform.position;
		stageGenPos = stageGenePoint.transform.position;
		stageEndPos = stageEnd.transform.position;
		stageDestroyPos = stageDestroy.transform.position;

		isGenStage = false;
		
		player.SendMessage("IsFever", gameObject);
	}

	void Update() {
		playerPos = player.transform.position;
		stageDestroyPos = stageDestroy.transform.position;
		
		if (playerPos.x > stageGenPos.x && isGenStage == false) {
			isGenStage = true;

			//ステージを生成する
			nextStage = (GameObject)Instantiate(stage, stageEndPos, transform.rotation);

			//フィーバーモード起動していないときは...
			if (onFever != true) {
				
				if (mode == 0) {//通常モード
					
					// Unlike the standard generator, there is no YoppiGiant swap here, so Giant0
					// can spawn directly.
					enemyNum = UnityEngine.Random.Range(0, 100) % 3;
					
					enemy = (GameObject)Resources.Load("Giant" + enemyNum);
					
					Instantiate(enemy, enemy.transform.position + stageEndPos.x * Vector3.right, transform.rotation);
					navi.SendMessage("Caution", enemy.name);
					
				} else if (mode == 1 || mode == 2 || mode == 3) {//ハード・EX・LVUPモード
					
					int rdm = UnityEngine.Random.Range(0, 100);
					
					// The weights are 10% each for Giant4 and Giant3, 20% for Giant2, and 30% each
					// for Giant1 and Giant0.
					if (rdm < 10) {
						enemyNum = 4;
					} else if (rdm < 20) {
						enemyNum = 3;
					} else if (rdm < 40) {
						enemyNum = 2;
					} else if (rdm < 70) {
						enemyNum = 1;
					} else if (rdm < 100) {
						enemyNum = 0;
					}
					
					enemy = (GameObject)Resources.Load("Giant" + enemyNum);
					if (enemyNum == 3) {
						// Giant3 takes the player's current y; the other titans keep the prefab's
						// height.
						Instantiate(enemy, new Vector3(enemy.transform.position.x, playerPos.y, enemy.transform.position.z) + stageEndPos.x * Vector3.right, transform.rotation);	
					} else {
						Instantiate(enemy, enemy.transform.position + stageEndPos.x * Vector3.right, transform.rotation);
					}
					navi.SendMessage("Caution", enemy.name);
					
				} else if (mode == 4) {
					
					// Mode 4 spawns groups instead of a single titan.
					StartCoroutine(genTitanSmile());
				}
				
				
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
						
			// Fever wave layout: the first titan sits 800 units ahead of the player and each
			// following one is 350 further.
			for (int i = 0; i < 25; i ++) {
				Instantiate(enemy, 
					new Vector3(player.transform.position.x, enemy.transform.position.y, enemy.transform.position.z) + Vector3.right * 450.0f + Vector3.right * 350.0f * (i + 1),
					transform.rotation);
			}
			
			feverEnemyGene = true;
		}
		
		//決められた位置へ行ったら..現在のステージを削除する
		if (stageDestroyPos.x > stageEndPos.x) {
			Destroy(gameObject);
		}		
	}
	
	//プレイヤーにより送られる
	private void OnFever() {
		onFever = true;
		feverEnemyGene = false;
	}
	
	//プレイヤーによって送られる　L3
	private void IsFever() {
		onFever = true;
		feverEnemyGene = true;
	}
	
	//プレイヤーによって送られる　通常
	private void EndFever() {
		onFever = false;
		
		//敵をすべて消去する
		GameObject[] obj = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject enemy in obj) {
			Destroy(enemy);
		}
	}

	private IEnumerator genTitanSmile() {
		
		int enemyNum = 0;
		
		enemyNum = UnityEngine.Random.Range(0, 100) % 3;
		
		Vector3 margin_group = stageEndPos.x * Vector3.right;
		if (stageEndPos.x > lastGiantGroupPos.x) {
			
			int gencount = 5;
			// Range(0, 3) returns 0, 1 or 2, so about one group in three has 50 titans instead of
			// 5.
			if (UnityEngine.Random.Range(0, 3) == 1) {
				
				gencount = 50;
			}

			// enemyNum 0 to 2 selects SmileGiant0 to SmileGiant2.
			enemy = (GameObject)Resources.Load("SmileGiant" + enemyNum);
			navi.SendMessage ("Caution", enemy.name);

			for(int i=0;i<gencount;i++){
				
				margin_group = margin_group + Vector3.right * UnityEngine.Random.Range(50,200);
				// Each titan lands 50 to 199 units past the previous one. With 50 titans averaging
				// about 125 apart, a group spans roughly 6000 units.
				Instantiate(enemy, enemy.transform.position + margin_group, transform.rotation);
				
				yield return new WaitForSeconds(0.05f);
			}
			
			lastGiantGroupPos = enemy.transform.position + margin_group;
			// Passes the group's end to the next segment. That segment spawns nothing if its own
			// end is not past this point, which stops groups from overlapping.
			nextStage.SendMessage("setLastGiantGroupPos",lastGiantGroupPos);
			
			
		}
	}
	
	public void setLastGiantGroupPos(Vector3 p) {
		lastGiantGroupPos = p;
	}	

}
