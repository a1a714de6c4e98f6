/*
 * Shows an IMGUI name-entry window and then a confirmation window over it. On confirmation it
 * saves the name to PlayerPrefs, posts it with the stored hash to the member endpoint, and loads
 * the next scene. OnGUI draws both windows every frame. The decide button in DoMyWindow sets
 * isVisible, which makes OnGUI also draw DoMyWindow2 with the same window id and rect.
 */
using UnityEngine;
using System.Collections;

public class RankingMemberRegist : MonoBehaviour {
	public GUIStyle myStyle;
	public GUIStyle myTextStyle;
	public Texture2D windowTex;
	public Texture2D windowTex2;
	public Texture2D decideButtonTex;
	public Texture2D yesButtonTex;
	public Texture2D noButtonTex;
	private bool isVisible = false;
	public Font font;

	/// <summary>
	/// Base endpoint; Start appends the version query to it once.
	/// </summary>
	private string memberCheckUrl = "http://game-server.example/shingekirittai/member_check.php";

	private string stringToEdit = string.Empty;

	// Use this for initialization
	void Start () {
		memberCheckUrl = memberCheckUrl + "?version=" + PlayerPrefs.GetString("version");
	}
	
	void OnGUI(){
		// GUI.skin.textField is assigned by reference, so these edits restyle the skin's shared
		// text-field style each frame.
		myTextStyle = GUI.skin.textField;
		myTextStyle.wordWrap = false;
		myTextStyle.font = font;
		myTextStyle.fontSize = 40;
		myTextStyle.alignment = TextAnchor.MiddleCenter;
		
		// Clearing the background in all four states leaves only the black text over the window
		// texture.
		myTextStyle.normal.background = null;
		myTextStyle.normal.textColor = Color.black;
		myTextStyle.onNormal.background = null;
		myTextStyle.onNormal.textColor = Color.black;
		myTextStyle.focused.background = null;
		myTextStyle.focused.textColor = Color.black;
		myTextStyle.hover.background = null;
		myTextStyle.hover.textColor = Color.black;
		
		// The window is 400 wide with its left edge at half the screen width minus 200, so it is
		// centred. For example, a width of 1080 gives x = 340; the top sits at one sixth of the
		// height.
		Rect windowRect = new Rect(Screen.width/2-200,Screen.height/6,400,650);
		windowRect = GUI.Window(0, windowRect, DoMyWindow, windowTex, myStyle);

		// isVisible stays false until the decide button is pressed.
		GUI.enabled = isVisible;
		if(GUI.enabled)
			{
			Rect windowRect2 = new Rect(Screen.width/2-200,Screen.height/6,400,650);
			windowRect2 = GUI.Window(0, windowRect2, DoMyWindow2, windowTex2, myStyle);
		}
	}

	void DoMyWindow(int windowID) {
		// The text field accepts at most 8 characters.
		stringToEdit = GUI.TextField(new Rect(0, 270, 400, 70),stringToEdit, 8);
		if(GUI.Button(new Rect(130, 420, 150, 70), decideButtonTex, myStyle)) {
			isVisible = true;
		}
	}

	void DoMyWindow2(int windowID){
		// An empty entry is replaced by a fixed default name, and that default is what
		// MemberRegist later saves.
		if(stringToEdit == string.Empty){
			stringToEdit = "エレンのなまえ";
		}
		GUI.Label(new Rect(0, 55, 400, 70), stringToEdit, myTextStyle);
		if(GUI.Button(new Rect(240, 420, 150, 70), noButtonTex, myStyle)) {
			// The no button reloads the Regist scene, discarding the entry.
			Application.LoadLevel("Regist");
		}
		if(GUI.Button(new Rect(40, 420, 150, 70), yesButtonTex, myStyle)) {
			StartCoroutine("MemberRegist");
		}
	}

	IEnumerator MemberRegist(){
		// The name is saved first and then read back, so the form sends exactly the stored value.
		PlayerPrefs.SetString("myName", stringToEdit);

		string _hash = PlayerPrefs.GetString("myHash");
		string _name = PlayerPrefs.GetString("myName");
		WWWForm form = new WWWForm();
		form.AddField("myHash", _hash);
		form.AddField("myName", _name);
		form.AddField("mode", 0);
		WWW www = new WWW (memberCheckUrl, form);
		Handheld.StartActivityIndicator();
		
		// The response is never inspected; the next scene loads whether or not the request failed.
		yield return www;
		
		Handheld.StopActivityIndicator();
		
		// Mode 3 returns to Levelup; every other mode goes to Ranking.
		if(PlayerPrefs.GetInt("Mode") == 3){
			Application.LoadLevel("Levelup");
		}else{
			Application.LoadLevel("Ranking");
		}
		
		yield break;
	}
}
