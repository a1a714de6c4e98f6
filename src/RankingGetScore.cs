/*
 * Fetches the score ranking from a server and fills text meshes with it. Awake caches the meshes
 * and adds the version to the URL; Start posts this player's id, score, mode and rank, and the
 * reply is split and written into the ranking rows and the player's own row.
 */
using UnityEngine;
using System.Collections;
public class RankingGetScore : MonoBehaviour {
	string result;
	public string[] resultList;
	string getScoreListUrl = "http://scores.example/shingekirittai/score_list2.php";
	public GameObject[] top3NameList;
	public GameObject[] top3ScoreList;
	public GameObject[] rankingNameList;
	public GameObject[] rankingScoreList;
	public GameObject myScore;
	public GameObject myRank;
	public GameObject myName;
	
	tk2dTextMesh[] rankingNameListText;
	tk2dTextMesh myNameText;
	tk2dTextMesh[] rankingScoreListText;
	tk2dTextMesh myScoreText;
	tk2dTextMesh myRankText;
void Awake(){
	getScoreListUrl = getScoreListUrl + "?version="+PlayerPrefs.GetString("version");
    rankingNameListText = new tk2dTextMesh[rankingNameList.Length];
		rankingScoreListText = new tk2dTextMesh[rankingScoreList.Length];
myNameText = myName.GetComponent<tk2dTextMesh>();
myScoreText = myScore.GetComponent<tk2dTextMesh>();
myRankText = myRank.GetComponent<tk2dTextMesh>();
	for(int i = 0; rankingNameList.Length > i; i++){
		rankingNameListText[i] = rankingNameList[i].GetComponent<tk2dTextMesh>();
		}
	for(int i = 0; rankingScoreList.Length > i; i++){
		rankingScoreListText[i] = rankingScoreList[i].GetComponent<tk2dTextMesh>();
		}
}

	void Start () {
	// Mode 0 selects the normal score; 1 and 2 select myScoreH and myScoreEX. The saved mode is asked
	// for, as the mode button asks for it, so either reply fills the table with the same list.
	int _mode = PlayerPrefs.GetInt("Mode");
	StartCoroutine("GetScoreListMode", _mode >= 3 ? 0 : _mode);
	}
	
	IEnumerator GetScoreListMode(int _mode){
		
		string _hash = PlayerPrefs.GetString("myHash");
		// The rank is sent as Crypt's raw stored value; the GetString result is only logged.
		string _rank = Crypt.GetRaw("myRank");
		int _score = PlayerPrefs.GetInt("myScore");
		if(_mode == 1){
			_score = PlayerPrefs.GetInt("myScoreH");
		}else if(_mode == 2){
			_score = PlayerPrefs.GetInt("myScoreEX");
		}
		
		Debug.Log("_rank=" + _rank);
		Debug.Log("_rank[decrypt]=" + Crypt.GetString("myRank"));

		Debug.Log("_rank[byte]=" + System.BitConverter.ToString(System.Text.Encoding.UTF8.GetBytes(Crypt.GetString("myRank"))));


		WWWForm form = new WWWForm();
            	form.AddField("myHash", _hash);
		form.AddField("myScore", _score);
		form.AddField("mode", _mode);
           		form.AddField("rank", _rank);

		WWW www = new WWW(getScoreListUrl, form);
		// The activity indicator shows for the length of the request.
		Handheld.StartActivityIndicator();
		yield return www;
		Handheld.StopActivityIndicator();

		// An empty reply only logs and leaves the table as it was.
		if(www.text == string.Empty)
		{
			Debug.Log("GetScoreListMode:Cant Get List");
		}
		else{
			
			 string[] splitStr = {",","&"};  //区切り文字の指定
			
					 	 result = www.text;
		 // The reply is split on both ',' and '&'; element 0 loses its first five characters and
		 // elements 10 and 20 to 23 their first six, so at least 24 elements are needed.
		 resultList = result.Split(splitStr, System.StringSplitOptions.None);
	Debug.Log(resultList);
				resultList[0] = resultList[0].Substring (5);
					resultList[10] = resultList[10].Substring (6);
					resultList[20] = resultList[20].Substring (6);
			resultList[21] = resultList[21].Substring (6);
			resultList[22] = resultList[22].Substring (6);
			resultList[23] = resultList[23].Substring (6);

		// Names fill rows from element 0 and scores follow right after the names; with ten name
		// rows, scores start at element 10, the element whose prefix was cut.
		for(int i = 0; rankingNameList.Length > i; i++){
		rankingNameListText[i].text  = resultList[i];
		rankingNameListText[i].Commit();
		}
		for(int i = 0; rankingScoreList.Length > i; i++){
		rankingScoreListText[i].text = resultList[i+rankingNameList.Length];
		rankingScoreListText[i].Commit();
		}
			// The player's row joins element 20 with 23 for the name, 21 for the score and 22 for
			// the rank; each mesh needs Commit for its new text to show.
			myNameText.text  = resultList[20] + resultList[23];
			myScoreText.text = resultList[21];
			myRankText.text  = resultList[22];
		
			myNameText.Commit();
			myScoreText.Commit();
			myRankText.Commit();
		
			Debug.Log(www.text);
			Debug.Log(" GetScoreListMode");
		}
	}
}
