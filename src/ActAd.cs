using UnityEngine;

/// <summary>
/// The title screen's promotion of another app. LoadXml stores its package name and its rate (out
/// of 10); the panel shows only when the package is set and that app is not installed.
/// </summary>
public class ActAd : MonoBehaviour {

	public bool ableDisplay(){
		string actadPackage = Crypt.GetString("actadPackage", string.Empty);
		if(actadPackage == string.Empty){
			return false;
		}
		// Drawn as GameManagerStory.setAd draws its rates: one roll from 0 to 9 under the rate.
		int su = Random.Range(0, 10);
		if(su >= Crypt.GetInt("actadRate", 0)){
			return false;
		}
		InstallCheckPlugin installChecker = gameObject.AddComponent<InstallCheckPlugin>();
		return !installChecker.isInstalled(actadPackage);
	}

	public void Display(){
		// Moves this panel on screen, as Notification.Display does.
		transform.position = new Vector3 (320.0f, 480.0f, -8.0f);
	}
}
