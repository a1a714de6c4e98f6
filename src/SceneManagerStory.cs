/*
 * Builds the story stage-select screen from an XML stage list. Start fetches the list from the
 * server at most once per clock hour for each difficulty. The decrypted XML is cached in Crypt
 * under "StageConf" plus the difficulty; otherwise the cached copy is used. SetupStoryStageSelect
 * parses that XML and creates one button per stage element in two columns, filling each button
 * from its child elements. It then places the WaitForUpdate marker, sizes the scroll area,
 * restores the saved scroll position and hides the loading object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;

public class SceneManagerStory : MonoBehaviour {
	private string UrlStoryNormal = "http://game-server.example/shingekirittai/story.php";
	private string UrlStoryEasy = "http://game-server.example/shingekirittai/story_easy.php";
	public GameObject MainCamera;
	public tk2dUIScrollableArea ScrollArea;
	public GameObject ScrollContainer;
	public GameObject WaitForUpdate;
	public GameObject loading;
	public GameObject[] buttons;
	
	/// <summary>
	/// Starting positions of the first row's left and right buttons; later rows are placed 150
	/// units below each other.
	/// </summary>
	private Vector3 leftButtonBase = new Vector3(170, 750, -3.1f);
	private Vector3 rightButtonBase = new Vector3(470, 750, -3.1f);
	
	GameObject StageStoryButtonPrefub;

	private void Awake(){
		Time.timeScale = 1.0f;
		// The prefab is loaded in Awake so it is ready before either coroutine started from Start
		// runs.
		StageStoryButtonPrefub = Resources.Load ("StoryStageButton") as GameObject;
	}
	
	// Use this for initialization
	void Start () {
		string difficulty = Crypt.GetString("difficulty", string.Empty);
		// The key is "lastLoadStage" for Normal and "lastLoadStageEasy" for Easy. When nothing is
		// stored, the default stamp is compared instead.
		string lastLoadDate = PlayerPrefs.GetString("lastLoadStage" + difficulty, "2000010100");
		// The stamp has hour resolution: 14:05 and 14:59 give the same value, while 15:00 differs
		// and triggers a new fetch.
		string now = DateTime.Now.ToString("yyyyMMddHH");
		Debug.Log("SceneManagerStory =" + lastLoadDate + "/" + now);
		if(lastLoadDate != now){
			Debug.Log("SceneManagerStory : Load Stage Conf");
			
			// The stamp is saved before the request, so a failed fetch is not retried within the
			// same hour.
			PlayerPrefs.SetString("lastLoadStage" + difficulty, now);
			
			StartCoroutine(getStoryStageConf());
		}else{
			Debug.Log("SceneManagerStory : Dont Load Stage Conf");
			
			StartCoroutine(SetupStoryStageSelect());
		}
	}

	IEnumerator getStoryStageConf(){
		string url = Crypt.GetString("difficulty", string.Empty) == string.Empty ? UrlStoryNormal : UrlStoryEasy; 
		WWW www = new WWW (url + "?version=" + PlayerPrefs.GetString("version"));
		
		yield return www;
		Debug.Log(www.text);
		// Decryption runs on whatever text came back, but the result is only cached below if the
		// request had no error.
		string xmlstring = Crypt.Decrypt(www.text);
		Debug.Log(xmlstring);

		// A failed request keeps the cached list.
		string difficulty = Crypt.GetString("difficulty", string.Empty);
		if(www.error == null) Crypt.SetString("StageConf" + difficulty, xmlstring);
		StartCoroutine(SetupStoryStageSelect());
	}

	public IEnumerator SetupStoryStageSelect(){
		string difficulty = Crypt.GetString("difficulty", string.Empty);

		string xmlstring = Crypt.GetString("StageConf" + difficulty, string.Empty);
		Debug.Log(xmlstring);

		XmlDocument xmlDoc = new XmlDocument ();
		// With a null resolver, LoadXml does not fetch external DTDs or entities referenced by the
		// document.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml (xmlstring);
		XmlNodeList stageList = xmlDoc.GetElementsByTagName ("stage");
		float lastButtonPostionY = 0.0f;
		foreach (XmlNode stagel_info in stageList) {
			XmlNodeList stage_confs = stagel_info.ChildNodes;

			int StoryNumber = int.Parse(stagel_info.Attributes["StoryNumber"].Value);

			// Rows pair the stages: stages 1 and 2 go in row 0, 3 and 4 in row 1. For example,
			// stage 5 is odd, so it lands in the left column at y = 750 − 150 × 2 = 450.
			int row = (StoryNumber-1) / 2;
			
			GameObject stageButtonObject;
			if(StoryNumber % 2 == 0){
				stageButtonObject = (GameObject) Instantiate(StageStoryButtonPrefub, rightButtonBase + (Vector3.down * 150) * row, Quaternion.identity);
			}else{
				stageButtonObject = (GameObject) Instantiate(StageStoryButtonPrefub, leftButtonBase + (Vector3.down * 150) * row, Quaternion.identity);
			}
			// The short wait per button spreads the instantiation over several frames.
			yield return new WaitForSeconds(0.003f);
			// Each button is created at a world position and only then attached to the scroll
			// container.
			stageButtonObject.transform.parent = ScrollContainer.transform;
			StorySelectButton stageButton = stageButtonObject.GetComponent<StorySelectButton>();

			//一時、最後のボタンの縦位置保存
			lastButtonPostionY = stageButtonObject.transform.position.y;
			
			stageButton.StoryNumber = StoryNumber;

			// Child elements are matched by name; unknown names are ignored and missing ones leave
			// the button's defaults. Numeric fields go through int.Parse.
			foreach (XmlNode stage_conf in stage_confs) {
				if(stage_conf.Name == "StoryStage") 			stageButton.StoryStage = stage_conf.InnerText;
				if(stage_conf.Name == "StoryLife") 				stageButton.StoryLife = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryNavi") 				stageButton.StoryNavi = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryGasMeter") 			stageButton.StoryGasMeter = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryGasBomb") 			stageButton.StoryGasBomb = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryTimeAttack") 		stageButton.StoryTimeAttack = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryTimeSurvival") 		stageButton.StoryTimeSurvival = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryGiantMode") 		stageButton.StoryGiantMode = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryMustKill") 			stageButton.StoryMustKill = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryGiantMax") 			stageButton.StoryGiantMax = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryFever") 			stageButton.StoryFever = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryClearBonus") 		stageButton.StoryClearBonus = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StageName") 				stageButton.StageName = stage_conf.InnerText;
				if(stage_conf.Name == "StoryTitle") 			stageButton.StoryTitle = stage_conf.InnerText;
				if(stage_conf.Name == "StoryInfomation") 		stageButton.StoryInfomation = stage_conf.InnerText;
				if(stage_conf.Name == "StoryDiscription") 		stageButton.StoryDiscription = stage_conf.InnerText;
				if(stage_conf.Name == "StoryMutant2Max") 		stageButton.StoryMutant2Max = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "StoryMutant3Max") 		stageButton.StoryMutant3Max = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant0Count") 			stageButton.Giant0Count = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant1Count") 			stageButton.Giant1Count = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant2Count") 			stageButton.Giant2Count = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant3Count") 			stageButton.Giant3Count = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant4Count") 			stageButton.Giant4Count = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant5Count") 			stageButton.Giant5Count = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant6Count") 			stageButton.Giant6Count = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant0Ratio") 			stageButton.Giant0Ratio = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant1Ratio") 			stageButton.Giant1Ratio = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant2Ratio") 			stageButton.Giant2Ratio = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant3Ratio") 			stageButton.Giant3Ratio = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant4Ratio") 			stageButton.Giant4Ratio = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant5Ratio") 			stageButton.Giant5Ratio = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Giant6Ratio") 			stageButton.Giant6Ratio = int.Parse(stage_conf.InnerText);
				if(stage_conf.Name == "Gessmin") 				stageButton.Gessmin = int.Parse(stage_conf.InnerText);
			}
				
			// Called only after all child fields have been copied onto the button.
			stageButton.setupStoryStage();
		}
			
		// The marker sits 150 units below the last button, matching the row spacing.
		WaitForUpdate.transform.position = new Vector3(WaitForUpdate.transform.position.x, lastButtonPostionY - 150.0f, WaitForUpdate.transform.position.z);
		
		ScrollArea.ContentLength = ScrollArea.MeasureContentLength() - 600;

		// The scroll fraction is the saved story count divided by the number of stages. For
		// example, 5 with 20 stages gives 0.25.
		ScrollArea.SetScrollPercentWithoutEvent((float)Crypt.GetInt("hightStory" + difficulty, 0) / stageList.Count);

		// The loading object is hidden only after every button has been built and the scroll area
		// set.
		loading.SetActive(false);
	}
}
