/*
 * Fetches two remote XML settings documents, at most once a minute, when the component wakes and
 * each time the app is paused. Their values are copied into PlayerPrefs or Crypt for other scripts
 * to read. LoadingXml checks a saved fetch time, reads each settings node of the first document in
 * turn, then loads the second document for the ad switch. Both URLs carry the saved "version"
 * string as a query parameter.
 */
using UnityEngine;
using System.Xml;
using System;
public class LoadXml : MonoBehaviour {
	int scoreRate;
	int nendRate;
	int imobileRate;
	int bigNendRate;
	int adEnable;
	int actadRate;
	int iconNendRate;
	int iconWebRate;
	int showelection;
	int shingekiadrate;
	XmlDocument doc;
	XmlNodeList nodeListtext;
	string XMLFilePath = "http://appserver.example/shingekirittai/initdasdasdasdsd.php";
	string ADXMLFilePath = "http://appserver.example/shingekirittai/inixml_and.php";
	/// <summary>
	/// Minutes added to now before it is compared with the last fetch time; -1 gives the one-minute
	/// gate.
	/// </summary>
	int updateRag=-1;
	void Awake()
	{
		LoadingXml();
	}
	/// <summary>
	/// Runs only when pause is true, not on resume, so the refetch happens as the app goes to the
	/// background.
	/// </summary>
	void OnApplicationPause(bool pause){
		if(pause){
			LoadingXml();
		}
	}
	/// <summary>
	/// Reads the URL synchronously, so the calling frame waits for the download. A document
	/// containing a DTD raises an exception instead of being parsed.
	/// </summary>
	void LoadSafely(XmlDocument document, string url){
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ProhibitDtd = true;
		using (XmlReader reader = XmlReader.Create(url, settings)) {
			document.Load(reader);
		}
	}
	void LoadingXml(){
		string xmlUrl = XMLFilePath+"?version="+PlayerPrefs.GetString("version");
		string adXmlUrl = ADXMLFilePath+"?version="+PlayerPrefs.GetString("version");
		Debug.Log("LoadXml:"+xmlUrl);
		Debug.Log("LoadXml:before_15min="+(DateTime.Now.AddMinutes(updateRag)).ToString());
		Debug.Log("LoadXml:prefsdate="+DateTime.Parse(PlayerPrefs.GetString("getSettingXmlTime", "01/01/2000 00:00:00")));
		Debug.Log("compeaaaaaaaaaa="+DateTime.Compare(DateTime.Now.AddMinutes(updateRag),DateTime.Parse(PlayerPrefs.GetString("getSettingXmlTime", "01/01/2000 00:00:00"))));
		// Skips when the last fetch is under a minute old. If it was fetched 30 seconds ago, now
		// minus one minute is earlier than the saved time, Compare returns -1 and the method
		// returns. The fallback time lies in the past, so a first run fetches.
		if(DateTime.Compare(DateTime.Now.AddMinutes(updateRag),DateTime.Parse(PlayerPrefs.GetString("getSettingXmlTime", "01/01/2000 00:00:00")))<0){
			Debug.Log(" LoadXml:dont update");
			return;
		}
		Debug.Log("LoadXml:start update");
		// The time is saved before downloading, so a failed load still holds off further attempts
		// for a minute.
		PlayerPrefs.SetString("getSettingXmlTime", DateTime.Now.ToString());
		doc = new XmlDocument();
		LoadSafely(doc, xmlUrl);
		//nendrate
		nodeListtext = doc.SelectNodes ("settings/nendorate");
		
		// Each block reads only the first match. A missing node leaves the list empty and the
		// index throws, which stops the remaining reads. A value that doesn't parse as int is
		// skipped, and the stored value is left as it was.
		Debug.Log("nendRate="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText , out nendRate)) {
			PlayerPrefs.SetInt ("nendRate", nendRate);
		}
		//imobilerate
		nodeListtext = doc.SelectNodes ("settings/imobilerate");
		
		Debug.Log("imobileRate="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText , out imobileRate)) {
			PlayerPrefs.SetInt ("imobileRate", imobileRate);
		}
		//bignendrate
		nodeListtext = doc.SelectNodes ("settings/bignendrate");
		
		Debug.Log("bigNendRate="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText , out bigNendRate)) {
			PlayerPrefs.SetInt ("bigNendRate", bigNendRate);
		}
		//actadrate
		nodeListtext = doc.SelectNodes ("settings/actadrate");
		
		Debug.Log("actadRate="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText , out actadRate)) {
			// From here the rates are stored through Crypt, not PlayerPrefs, so readers must use
			// the matching store.
			Crypt.SetInt ("actadRate", actadRate);
		}
		//iconnendrate
		nodeListtext = doc.SelectNodes ("settings/iconnendrate");
		
		Debug.Log("iconNendRate="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText , out iconNendRate)) {
			Crypt.SetInt ("iconNendRate", iconNendRate);
		}
		//icon
		nodeListtext = doc.SelectNodes ("settings/iconwebrate");
		
		Debug.Log("iconWebRate="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText , out iconWebRate)) {
			Crypt.SetInt ("iconWebRate", iconWebRate);
		}
		//actname
		nodeListtext = doc.SelectNodes ("settings/actadpackage");
		
		Debug.Log("actadPackage="+nodeListtext [0].InnerText);
		
		Crypt.SetString("actadPackage",nodeListtext[0].InnerText);
		//showelection
		nodeListtext = doc.SelectNodes ("settings//showelection");
		
		Debug.Log("showelection="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText , out showelection)) {
			Crypt.SetInt ("showelection", showelection);
		}
		//shingekiadrate
		nodeListtext = doc.SelectNodes ("settings/shingekiadrate");
		Debug.Log("shingekiadrate="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText, out shingekiadrate)) {
			Crypt.SetInt ("shingekiadrate", shingekiadrate);
		}
		//shingekiadpackage
		nodeListtext = doc.SelectNodes ("settings/shingekiadpackage");
		
		Debug.Log("shingekiadpackage="+nodeListtext [0].InnerText);
		
		Crypt.SetString("shingekiadpackage",nodeListtext[0].InnerText);
		//adenable
		doc = new XmlDocument();
		LoadSafely(doc, adXmlUrl);
		nodeListtext = doc.SelectNodes ("settings/adenable");
		
		Debug.Log("adEnable="+nodeListtext [0].InnerText);
		
		if (int.TryParse (nodeListtext [0].InnerText, out adEnable)) {
			PlayerPrefs.SetInt ("adEnable", adEnable);
		}
	}
}
