/*
 * Shows a web-view ad fitted over adbase using camera, and removes it again. Display adds a
 * WebViewObject and loads the address built in Awake with the stored version appended. Close
 * destroys that component and deactivates this object.
 */
using UnityEngine;

//GameOver時に表示される広告を表示，操作するScript
public class ShingekiAd : MonoBehaviour{

	private WebViewObject web;
	public GameObject adbase;
	public bool alreadyDisplayed;
	public Camera camera;

	private InstallCheckPlugin ic;
	private string url;

	private void Awake(){
		url="http://ads.example/shingekirittai/shingekiad.php?os=android&version="+
			PlayerPrefs.GetString("version");
		ic = gameObject.AddComponent<InstallCheckPlugin> ();
	}

	//表示
	public void Display(){
		Debug.Log("ShingekiAd:  Display start!!!!!!!");

		alreadyDisplayed = true;
		web = gameObject.AddComponent<WebViewObject>();
		web.Init((msg) => {
		});
		web.LoadURLWithData(url);
		web.SetVisibility(true);
		web.fitGameObject(adbase, camera);
	}
	
	//表示終了
	public void Close(){
		Debug.Log("ShingekiAd:  Close start!!!!!!!");
		
		Destroy(gameObject.GetComponent<WebViewObject>());

		gameObject.SetActive(false);
	}
}
