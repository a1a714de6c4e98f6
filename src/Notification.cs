/*
 * Shows a once-a-day notice page in a web view. ableDisplay reports whether today differs from the
 * saved last-login day, and Display hides the ad objects and opens the page over this panel. Close
 * destroys the web view, moves the panel off-screen and sends "Boot" to the title manager.
 */
using UnityEngine;

public class Notification : MonoBehaviour {
	public string UrlNotification;
	private WebViewObject webViewObjectNotification;
	private GameObject webViewObjNotification;
	public float timer;
	private string lastLogin;
	private string nowLogin;
	public GameObject titleManager;

	/// <summary>
	/// Calling it also records today, so it returns true at most once per local day. The comparison
	/// is between yyyy/MM/dd strings.
	/// </summary>
	public bool ableDisplay(){
		lastLogin = PlayerPrefs.GetString ("lastLogin");
		nowLogin = System.DateTime.Now.ToString ("yyyy/MM/dd");
		Debug.Log ("aaaaa=" +lastLogin+"/"+nowLogin);
		if (lastLogin != nowLogin) {
			PlayerPrefs.SetString ("lastLogin", System.DateTime.Now.ToString ("yyyy/MM/dd"));
			return true;
		} else {
			return false;
		}
	}
	public void Display(){
		adVisible(false);
		transform.position = new Vector3 (320.0f, 480.0f, -8.0f);
		UrlNotification = "http://appserver.example/shingekirittai/topic.php?aid=10035&version="+PlayerPrefs.GetString("version");
		webViewObjectNotification = (new GameObject("webViewObjectNotification")).AddComponent<WebViewObject>();
		webViewObjectNotification.Init((msg) => {
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
		});
		webViewObjectNotification.LoadURLWithData( UrlNotification );
		webViewObjectNotification.SetVisibility( true );

		// Margins map world points to screen pixels: left edge at world x 40, right edge at x 600,
		// top at y 833 and bottom at y 50. This keeps the page inside that rectangle at any
		// resolution.
		if (Screen.height > 960)
						webViewObjectNotification.SetMargins ((int)(Camera.main.WorldToScreenPoint (Vector3.right * 40.0f).x), Screen.height - (int)(Camera.main.WorldToScreenPoint (Vector3.up * 833.0f).y), Screen.width - (int)(Camera.main.WorldToScreenPoint (Vector3.right * 600.0f).x), (int)(Camera.main.WorldToScreenPoint (Vector3.up * 50.0f).y));
				else
						webViewObjectNotification.SetMargins ((int)(Camera.main.WorldToScreenPoint (Vector3.right * 40.0f).x), Screen.height - (int)(Camera.main.WorldToScreenPoint (Vector3.up * 833.0f).y), Screen.width - (int)(Camera.main.WorldToScreenPoint (Vector3.right * 600.0f).x), (int)(Camera.main.WorldToScreenPoint (Vector3.up * 50.0f).y));
	}

	public void Close(){
		Debug.Log("closesesees");
		// Finds the web view by the GameObject name Display gave it.
		Destroy(GameObject.Find("webViewObjectNotification"));
		transform.position = new Vector3(-640.0f,940.0f,-8.0f);
		titleManager.SendMessage("Boot");
	}
	/// <summary>
	/// GameObject.Find returns only active objects, so all four named objects must be active here,
	/// or SendMessage is called on null.
	/// </summary>
	private void adVisible(bool v){
		GameObject.Find ("AdNendIcon").SendMessage (v ? "Show" : "Hide");
		GameObject.Find ("AdNendIconWeb").SendMessage ("SetVisibility", v);
		GameObject.Find ("WebViewObjectTop").SendMessage ("SetVisibility", v);
		GameObject.Find ("NendAdMiddleBanner").SendMessage (v ? "Show" : "Hide");
	}

}
