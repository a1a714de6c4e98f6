/*
 * Works like the standard stage generator but always loads the Stage1MusouRivay segment. Outside
 * fever it spawns a group of five titans through genTitanSmile, whatever the mode. The fever wave
 * has a fixed size of 25. Each group's end position is passed to the next segment through
 * setLastGiantGroupPos.
 */
using System;
using System.Collections;

using UnityEngine;

//次のステージを「生成」するScript

//敵を生成する時にカメラに警告表示を起こす
public class StageGeneraterMusouRivay : MonoBehaviour {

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

		stage = (GameObject)Resources.Load("Stage1MusouRivay");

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
				
				// The mode is not consulted here; every generated segment outside fever tries to
				// spawn a group.
				StartCoroutine(genTitanSmile());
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
						
			// Fixed at 25, unlike the standard generator, which varies the count by character.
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
		// Picks Giant0 to Giant2 by the same 34/33/33 split, with Giant0 swapped for YoppiGiant
		// below.
		enemyNum = UnityEngine.Random.Range(0, 100) % 3;
		
		Vector3 margin_group = stageEndPos.x * Vector3.right;
		// lastGiantGroupPos starts at zero and is then received from the previous segment. A
		// segment whose end is not beyond the last group spawns nothing.
		if (stageEndPos.x > lastGiantGroupPos.x) {
			
			int gencount = 5;
			
			string enemyName = "Giant" + enemyNum;
			
			//yopiに変更!
			if (enemyName == "Giant0") {
				enemyName = "YoppiGiant";
			}
			
			enemy = (GameObject)Resources.Load(enemyName);
			navi.SendMessage ("Caution", enemy.name);

			for(int i=0;i<gencount;i++){
				
				// Range(50, 200) on integers returns 50 to 199. Example: an end x of 5000 with
				// gaps of 100 places the titans at 5100, 5200 and so on up to 5500, each plus the
				// prefab offset.
				margin_group = margin_group + Vector3.right * UnityEngine.Random.Range(50,200);
				Instantiate(enemy, enemy.transform.position + margin_group, transform.rotation);
				
				// The 0.05 s wait runs on scaled time, so the group appears over several frames.
				yield return new WaitForSeconds(0.05f);
			}
			
			lastGiantGroupPos = enemy.transform.position + margin_group;
			// nextStage was set in Update before this coroutine started, so the following segment
			// learns where this group ends.
			nextStage.SendMessage("setLastGiantGroupPos",lastGiantGroupPos);
			
		}
	}
	
	public void setLastGiantGroupPos(Vector3 p) {
		lastGiantGroupPos = p;
	}	
}
