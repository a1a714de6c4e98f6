/*
 * Fetches a message for a Twitter post. Display sends score and mode as form fields, then shows
 * the returned text by moving this object on screen. It also rebuilds the OAuth start address with
 * the same values as query parameters, so Send opens that address in the browser. Hide restores
 * the saved position and clears the text.
 */
using UnityEngine;
using System.Collections;

public class EndTwitter : MonoBehaviour {
	private Vector3 pos;
	public GameObject text;
	private TextMesh textMesh;
	private string getMessageUrl = "http://scores.example/shingekirittai/twitter/str.php";
	private string acceseUrl = "http://scores.example/shingekirittai/twitter/oauth-start.php";
	private int mode;
	private int score;

	void Awake () {
		textMesh = text.GetComponent<TextMesh>();
	}

	void Start () {
		pos = transform.position;
		mode = PlayerPrefs.GetInt("Mode");
	}

	IEnumerator Display () {
		WWWForm form = new WWWForm();
		score = PlayerPrefs.GetInt("gameScore");
		form.AddField("com", 1);
		form.AddField("point", score);
		form.AddField("mode", mode);
		
		WWW www = new WWW(getMessageUrl, form);
		// The address is rebuilt before the response arrives, so Send carries the current score
		// and mode even if the request fails.
		acceseUrl = "http://scores.example/shingekirittai/twitter/oauth-start.php?com=1&point=" + score + "&mode=" + mode;
		yield return www;
		Debug.Log(www.text);
		
		if(www.text != string.Empty){
			textMesh.text = www.text;
			transform.position = new Vector3(320,550,pos.z);
		}else{
			Debug.Log(www.error);
		}
	}

	void Hide () {
		transform.position = pos;
		textMesh.text = string.Empty;
	}

	void Send () {
		Application.OpenURL(acceseUrl);
	}
}
