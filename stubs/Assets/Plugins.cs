// Stand-ins for the ad and device plug-ins: NendAdIcon and AdsImobile (ad SDKs), WebViewObject
// (an in-app web view) and InstallCheckPlugin (asks the phone whether an app is installed).
// Plain: they log and keep state; nothing is shown or fetched.
using System;
using UnityEngine;

public class NendAdIcon : MonoBehaviour
{
	public bool shown;

	public void Show() { shown = true; Debug.Log("NendAdIcon: Show " + name); }

	public void Hide() { shown = false; Debug.Log("NendAdIcon: Hide " + name); }
}

public class AdsImobile : MonoBehaviour
{
	public void Disp() { Debug.Log("AdsImobile: Disp " + name); }
}

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visible;
	public int left, top, right, bottom;
	Action<string> callback;

	public void Init(Action<string> cb) { callback = cb; }

	public void LoadURLWithData(string url) { this.url = url; Debug.Log("WebViewObject: load " + url); }

	public void SetVisibility(bool v) { visible = v; Debug.Log("WebViewObject: " + name + (v ? " visible" : " hidden")); }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	/// <summary>Fits the view over the object's area on the screen, as the camera sees it.</summary>
	public void fitGameObject(GameObject target, Camera cam)
	{
		Vector3 p = cam != null ? cam.WorldToScreenPoint(target.transform.position) : target.transform.position;
		SetMargins((int)p.x, Screen.height - (int)p.y, Screen.width - (int)p.x, (int)p.y);
	}
}

public class InstallCheckPlugin : MonoBehaviour
{
	/// <summary>No other app is installed on this machine.</summary>
	public bool isInstalled(string packageName) { return false; }
}
