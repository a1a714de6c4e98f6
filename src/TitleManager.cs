using UnityEngine;
using System.Collections;

public class TitleManager : MonoBehaviour {
	
	public Notification notification;
	public Bonus bonus;
	public ActAd actad;
	public GameObject nendicon;
	public GameObject nendiconUp;
	public GameObject nendiconweb;

	void Start () 
	{
		StartCoroutine(Boot());
	}
	
	/// <summary>
	/// The short wait gives the other title objects time to start before their state is checked.
	/// </summary>
	IEnumerator Boot()
	{
		Debug.Log("TitleManager start");
		yield return new WaitForSeconds(0.3f);
		
		// Only one thing is shown: the day's notice first (its Close sends Boot again), then the
		// promotion, else the bonus, else the ads; the yield break keeps the ads hidden behind them.
		if(notification.ableDisplay())
		{
			notification.Display();
			yield break;
		}
		if(actad.ableDisplay())
		{
			Debug.Log("TitleManager actad display");
			adVisible(false);
			actad.Display();
			yield break;
		}
		if(bonus.ableDisplay())
		{
			Debug.Log("TitleManager bonus display");
			adVisible(false);
			StartCoroutine(bonus.Display());
			yield break;
		}
		
		adVisible(true);
	}
	
	/// <summary>
	/// WebViewObjectTop and NendAdMiddleBanner are looked up by name each call and must be in the
	/// scene.
	/// </summary>
	void adVisible(bool v)
	{
		nendicon.SendMessage(	v ? "Show" : "Hide");
		nendiconUp.SendMessage(	v ? "Show" : "Hide");
		nendiconweb.SendMessage("SetVisibility", v);
		GameObject.Find("WebViewObjectTop").SendMessage("SetVisibility", v);
		GameObject.Find("NendAdMiddleBanner").SendMessage(v ? "Show" : "Hide");
	}
}
