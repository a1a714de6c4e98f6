/*
 * Asks the server whether this player's id is registered and opens the register or ranking scene
 * by the reply. MemberCheckWWW makes the same request and only stores the reply in wwwtext for its
 * caller.
 */
using UnityEngine;
using System.Collections;
public class RankingMemberCheck : MonoBehaviour {

	
	string memberCheckUrl = "http://scores.example/shingekirittai/member_check.php";

	void Awake(){
	memberCheckUrl = memberCheckUrl + "?version="+PlayerPrefs.GetString("version");
	}
	void Start () {
	}
	
	
	/// <summary>
	/// Sends the id and the normal score with mode 0; only the exact replies check_member=0 and
	/// check_member=1 load a scene, Regist and Ranking, after unloading unused assets.
	/// </summary>
	IEnumerator MemberCheck(){
		
		string _hash = PlayerPrefs.GetString("myHash");
		int _score = PlayerPrefs.GetInt("myScore");
		
		WWWForm form = new WWWForm();
            	form.AddField("myHash", _hash);
		form.AddField("myScore", _score);
        form.AddField("mode", 0);
		
		WWW www = new WWW(memberCheckUrl, form);

		Handheld.StartActivityIndicator();
		yield return www;
		
		if(www.text == "check_member=0"){
			Resources.UnloadUnusedAssets();

			Application.LoadLevel("Regist");
			Handheld.StopActivityIndicator();
		}else if(www.text == "check_member=1"){
			Resources.UnloadUnusedAssets();

			Application.LoadLevel("Ranking");
			Handheld.StopActivityIndicator();
		}else if(www.error !=  string.Empty){
			Handheld.StopActivityIndicator();
			Debug.Log(www.error);
		}
	}
	public string wwwtext = string.Empty;
	
	/// <summary>
	/// Public so another script can start it and read wwwtext once it finishes; until then wwwtext
	/// is empty.
	/// </summary>
	public IEnumerator MemberCheckWWW(){
	
		WWWForm form = new WWWForm();
            	form.AddField("myHash", PlayerPrefs.GetString("myHash"));
		form.AddField("myScore", PlayerPrefs.GetInt("myScore"));
	   	form.AddField("mode", 0);
		WWW www = new WWW(memberCheckUrl, form);
		yield return www;
		wwwtext =  www.text;
	}
}
