/*
 * Runs one story-stage paper in the stage select list. setupStoryStage reads saved progress for
 * the current difficulty and either seals the paper or fills in its texts and marks which
 * characters have cleared it. OpenPaper and ClosePaper are coroutines that animate the paper
 * between its list slot and a fixed spot: they scale it, lay out six character buttons, and toggle
 * colliders, texts, the header and the ad icon. Choosing a character through a moveStoryStageCharN
 * method saves every stage setting through Crypt, stores the character name and sends
 * SelectStoryStageMode to the main camera. ClosePaper returns to the myPosition that OpenPaper
 * records, so OpenPaper has to run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StorySelectButton : MonoBehaviour {

	//ステージセレクトでのMessage
	public Vector3 myPosition;
	public GameObject openButton;
	public GameObject closeButton;
	public GameObject bk;
	/// <summary>
	/// Sprite on this object, cached in Awake; setupStoryStage swaps it to the sealed image and
	/// both animations set its scale.
	/// </summary>
	tk2dSprite paper;
	
	// ステージ情報
	public int StoryNumber;
	public string StoryStage;			//カメラを移動させるための特別なものです。
	public int StoryLife;				//プレイヤーのライフ量。
	public int StoryNavi;				//真っ暗なステージで活躍するナビゲート量。
	public int StoryGasMeter;			//最初、ガスのメーターの最大。
	public int StoryGasBomb;			//最初、ガスの爆弾の最大。
	public int StoryTimeAttack;			//クリアまで、タイムアタックするときの参考となる秒数。
	public int StoryTimeSurvival;		//クリアまで、生き延びる時間の秒数。
	public int StoryGiantMode;			//モードの数値。1がポテト、2のガイナメイター。3は、3体のみ。4はハント。
	public int StoryGiantMax;			//MaxGiantCountの値でもある。三体だけの時は参考にがなる。
	public int StoryMustKill;			//クリアまでに倒す巨人の数。。
	public int StoryFever;				//フィーバー要素があるかどうか。
	public int StoryClearBonus;			//クリアしたときに貰えるお金。
	public string StageName;
	public string StoryTitle;
	public string StoryInfomation;
	public string StoryDiscription;
	public int StoryMutant2Max;
	public int StoryMutant3Max;
	
	// Giant要素
	public int Giant0Count;
	public int Giant1Count;
	public int Giant2Count;
	public int Giant3Count;
	public int Giant4Count;
	public int Giant5Count;
	public int Giant6Count;
	/// <summary>
	/// Each count and ratio goes unchanged to Crypt under a key of the same name in
	/// writeStoryStageConf; nothing in this class checks the ranges.
	/// </summary>
	public int Giant0Ratio;
	public int Giant1Ratio;
	public int Giant2Ratio;
	public int Giant3Ratio;
	public int Giant4Ratio;
	public int Giant5Ratio;
	public int Giant6Ratio;

	// ゲスミンのスポーン確率(分母)
	public int Gessmin;
	
	/// <summary>
	/// StageNameObject is the only text shown on the closed paper; OpenPaper turns the other three
	/// renderers on at its end and ClosePaper turns them off at its start.
	/// </summary>
	public GameObject StageNameObject;
	public GameObject Title;
	public GameObject Infomation;
	public GameObject StageDescription;
	
	/// <summary>
	/// Button order matches the character names written by moveStoryStageChar1 to 6 and the mission
	/// keys checked in setupStoryStage and OpenPaper.
	/// </summary>
	public GameObject char1Button;
	public GameObject char2Button;
	public GameObject char3Button;
	public GameObject char4Button;
	public GameObject char5Button;
	public GameObject char6Button;
	/// <summary>
	/// Cached in Awake so the animation loops can set each button's scale every frame without a
	/// lookup.
	/// </summary>
	tk2dSprite char1;
	tk2dSprite char2;
	tk2dSprite char3;
	tk2dSprite char4;
	tk2dSprite char5;
	tk2dSprite char6;
	/// <summary>
	/// Replaced in Awake by a scene lookup by name; its collider is off while the paper is open, so
	/// the list underneath can't take input.
	/// </summary>
	public GameObject ScrollableArea;
	
	// SE templates
	public AudioClip paper_open;
	public AudioClip paper_close;
	
	// ほか
	public GameObject charSelectHeader;
	
	public GameObject twitterButton;
	
	/// <summary>
	/// Also replaced in Awake by a lookup by name; OpenPaper shows it while the buttons drop, and
	/// ClosePaper hides it first thing.
	/// </summary>
	public NendAdIcon AdIcon;
	
	/// <summary>
	/// If either named object is missing, Find returns null and the chained GetComponent throws;
	/// the six char buttons must be assigned before Awake runs.
	/// </summary>
	void Awake()
	{
		AdIcon = GameObject.Find ("AdNendIcon").GetComponent<NendAdIcon>();
		ScrollableArea = GameObject.Find ("ScrollableArea");
		
		paper = gameObject.GetComponent<tk2dSprite> ();
		char1 = char1Button.GetComponent<tk2dSprite> ();
		char2 = char2Button.GetComponent<tk2dSprite> ();
		char3 = char3Button.GetComponent<tk2dSprite> ();
		char4 = char4Button.GetComponent<tk2dSprite> ();
		char5 = char5Button.GetComponent<tk2dSprite> ();
		char6 = char6Button.GetComponent<tk2dSprite> ();
	}
	
	/// <summary>
	/// Target of the open move, set in OpenPaper to (300, 810) at the paper's raised z.
	/// </summary>
	Vector3 full_position;
	/// <summary>
	/// Full-size layout: char1 at x -180 and each button 80 further right, giving -180, -100, -20,
	/// 60, 140, 220 at y -55. At scale 0.5 every value halves, starting at -90 with steps of 40.
	/// </summary>
	float full_char1_x = -180.0f;
	float full_distance_chars_x = 80.0f;
	float full_char1_y = -55.0f;
	
	//関数, ステージセレクトでのStartGameRelayMessageに来たら
	public void moveStoryStageChar1()
	{
		// Settings are written before the message is sent, and SendMessage runs at once, so
		// SelectStoryStageMode already sees them stored.
		writeStoryStageConf ();
		// Unlike the stage settings, the character choice is stored with plain PlayerPrefs.
		PlayerPrefs.SetString("Char","Elen");
		GameObject.FindGameObjectWithTag ("MainCamera").SendMessage ("SelectStoryStageMode");
	}
	public void moveStoryStageChar2()
	{
		writeStoryStageConf ();
		PlayerPrefs.SetString("Char","Mikasa");
		GameObject.FindGameObjectWithTag ("MainCamera").SendMessage ("SelectStoryStageMode");
	}
	public void moveStoryStageChar3()
	{
		writeStoryStageConf ();
		PlayerPrefs.SetString("Char","Jean");
		GameObject.FindGameObjectWithTag ("MainCamera").SendMessage ("SelectStoryStageMode");
	}
	public void moveStoryStageChar4()
	{
		writeStoryStageConf ();
		PlayerPrefs.SetString("Char","Ani");
		GameObject.FindGameObjectWithTag ("MainCamera").SendMessage ("SelectStoryStageMode");
	}
	public void moveStoryStageChar5()
	{
		writeStoryStageConf ();
		PlayerPrefs.SetString("Char","Rivay");
		GameObject.FindGameObjectWithTag ("MainCamera").SendMessage ("SelectStoryStageMode");
	}
	public void moveStoryStageChar6()
	{
		writeStoryStageConf ();
		PlayerPrefs.SetString("Char","Hanji");
		GameObject.FindGameObjectWithTag ("MainCamera").SendMessage ("SelectStoryStageMode");
	}
	/// <summary>
	/// Copies every stage field into a Crypt key named after it, so each call overwrites the
	/// previous stage's values.
	/// </summary>
	public void writeStoryStageConf()
	{
		Crypt.SetInt ("StoryNumber"			,StoryNumber);
		Crypt.SetString ("StageName"			,StageName);
		Crypt.SetString ("StoryTitle"			,StoryTitle);
		
		Crypt.SetString ("StoryStage"			,StoryStage);
		Crypt.SetInt ("StoryLife"				,StoryLife);
		Crypt.SetInt ("StoryNavi"				,StoryNavi);
		Crypt.SetInt ("StoryGasMeter"			,StoryGasMeter);
		Crypt.SetInt ("StoryGasBomb"			,StoryGasBomb);
		Crypt.SetInt ("StoryTimeAttack"		,StoryTimeAttack);
		Crypt.SetInt ("StoryTimeSurvival"		,StoryTimeSurvival);
		Crypt.SetInt ("StoryGiantMode"		,StoryGiantMode);
		Crypt.SetInt ("StoryGiantMax"			,StoryGiantMax);
		Crypt.SetInt ("StoryMustKill"			,StoryMustKill);
		Crypt.SetInt ("StoryFever"			,StoryFever);
		Crypt.SetInt ("StoryClearBonus"		,StoryClearBonus);
		Crypt.SetInt ("StoryMutant2Max"		,StoryMutant2Max);
		Crypt.SetInt ("StoryMutant3Max"		,StoryMutant3Max);
		
		Crypt.SetInt ("Giant0Count"			,Giant0Count);
		Crypt.SetInt ("Giant1Count"			,Giant1Count);
		Crypt.SetInt ("Giant2Count"			,Giant2Count);
		Crypt.SetInt ("Giant3Count"			,Giant3Count);
		Crypt.SetInt ("Giant4Count"			,Giant4Count);
		Crypt.SetInt ("Giant5Count"			,Giant5Count);
		Crypt.SetInt ("Giant6Count"			,Giant6Count);
		Crypt.SetInt ("Giant0Ratio"			,Giant0Ratio);
		Crypt.SetInt ("Giant1Ratio"			,Giant1Ratio);
		Crypt.SetInt ("Giant2Ratio"			,Giant2Ratio);
		Crypt.SetInt ("Giant3Ratio"			,Giant3Ratio);
		Crypt.SetInt ("Giant4Ratio"			,Giant4Ratio);
		Crypt.SetInt ("Giant5Ratio"			,Giant5Ratio);
		Crypt.SetInt ("Giant6Ratio"			,Giant6Ratio);
		
		Crypt.SetInt ("Gessmin"				,Gessmin);
	}
	

	/// <summary>
	/// A stage is open when the saved high story for this difficulty is at least StoryNumber - 1.
	/// With hightStory read as 2, stage 3 opens (2 &lt; 2 is false) and stage 4 stays sealed (2
	/// &lt; 3). With no record the value reads 0, so only stage 1 and below open.
	/// </summary>
	public void setupStoryStage()
	{
		// The difficulty string is appended to every progress key, so each difficulty keeps its
		// own records; it falls back to string.Empty when unset.
		string dif = Crypt.GetString("difficulty",string.Empty);
		
		//下の数字は一つ前の値
		if (Crypt.GetInt("hightStory"+dif,0) < (StoryNumber - 1))
		{
			// Sealed paper: every button is hidden, only the name is drawn, and openButton is off
			// so the paper can't be opened.
			char1Button.SetActive(false);
			char2Button.SetActive(false);
			char3Button.SetActive(false);
			char4Button.SetActive(false);
			char5Button.SetActive(false);
			char6Button.SetActive(false);
			paper.SetSprite("羊皮紙封");
			StageNameObject.GetComponent<tk2dTextMesh>().text = StageName;
			StageNameObject.GetComponent<tk2dTextMesh>().Commit();
			openButton.SetActive(false);
			
		}
		else
		{
			
			// Each unlocked paper writes its number when set up; the value stands until another
			// setup or writeStoryStageConf overwrites it.
			Crypt.SetInt("StoryNumber",StoryNumber);
	
			StageNameObject.GetComponent<tk2dTextMesh>().text = StageName;
			StageNameObject.GetComponent<tk2dTextMesh>().Commit();
			
			Title.GetComponent<tk2dTextMesh>().text = StoryTitle;
			Title.GetComponent<tk2dTextMesh>().Commit();
			
			Infomation.GetComponent<tk2dTextMesh>().text = StoryInfomation;
			Infomation.GetComponent<tk2dTextMesh>().Commit();
			
			StageDescription.GetComponent<tk2dTextMesh>().text = StoryDiscription;
			StageDescription.GetComponent<tk2dTextMesh>().Commit();
		
			// Key is "StoryStage" + number + "charN" + difficulty, so stage 3 with difficulty d
			// reads "StoryStage3char1" followed by d. Only the value 1 picks the plain sprite;
			// anything else, including a missing key read as 0, picks the x variant.
			if (Crypt.GetInt("StoryStage"+StoryNumber+"char1"+dif,0) == 1)
			{
				setSpriteToButton(char1Button, "ステージキャラセレ（エレン）");
			}
			else
			{
				setSpriteToButton(char1Button, "ステージキャラセレ（エレンx）");
			}
			// The Mikasa mission is read from PlayerPrefs, the other four from Crypt. A button
			// whose mission isn't complete keeps its current sprite, and OpenPaper leaves its
			// collider off.
			if (PlayerPrefs.GetString("mikasaMission") == "complete")
			{
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char2"+dif,0) == 1)
				{
					setSpriteToButton(char2Button, "ステージキャラセレ（ミカサ）");
				}
				else
				{
					setSpriteToButton(char2Button, "ステージキャラセレ（ミカサx）");
				}
			}
			if (Crypt.GetString("jeanMission") == "complete")
			{
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char3"+dif,0) == 1)
				{
					setSpriteToButton(char3Button, "ステージキャラセレ（ジャン）");
				}
				else
				{
					setSpriteToButton(char3Button, "ステージキャラセレ（ジャンx）");
				}
			}
			if (Crypt.GetString("aniMission") == "complete")
			{
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char4"+dif,0) == 1)
				{
					setSpriteToButton(char4Button, "ステージキャラセレ（アニ）");
				}
				else
				{
					setSpriteToButton(char4Button, "ステージキャラセレ（アニx）");
				}
			}
			if (Crypt.GetString("rivayMission") == "complete")
			{
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char5"+dif,0) == 1)
				{
					setSpriteToButton(char5Button, "ステージキャラセレ（リヴァイ）");
				}
				else
				{
					setSpriteToButton(char5Button, "ステージキャラセレ（リヴァイx）");
				}
			}
			if (Crypt.GetString("hanjiMission") == "complete")
			{
				if (Crypt.GetInt("StoryStage"+StoryNumber+"char6"+dif,0) == 1)
				{
					setSpriteToButton(char6Button, "ステージキャラセレ（ハンジ）");
				}
				else
				{
					setSpriteToButton(char6Button, "ステージキャラセレ（ハンジx）");
				}
			}
		}
	}
	
	/// <summary>
	/// Two phases: the paper flies to full_position while growing, then the buttons drop into
	/// place. Inputs, texts and ads are turned on only after both phases end.
	/// </summary>
	IEnumerator OpenPaper()
	{
		Crypt.SetString("StageName",StageName);
		audio.PlayOneShot(paper_open);
		openButton.SetActive(false);
		bk.SetActive(true);
		myPosition = transform.position;
		// Shifts the paper 50 units along negative z before full_position copies that z, so the
		// whole move keeps the raised depth.
		transform.position += Vector3.back * 50;
		full_position = new Vector3(300,810,transform.position.z);
		ScrollableArea.collider.enabled = false;
		StageNameObject.renderer.enabled = false;
		
		float HalftoOne = .5f;
		// Speed is fixed from the starting distance, and each step is deltaTime × distance × 4, so
		// the flight takes about a quarter second at any distance. A 400-unit gap moves at 1600
		// units per second.
		float moveSpeed = Vector3.Distance(transform.position, full_position);
		while(true)
		{
			transform.position = Vector3.MoveTowards(transform.position, full_position, Time.deltaTime * moveSpeed * 4);
			// Only the rounded y is compared. MoveTowards moves in a straight line, so x arrives
			// together with y, and the loop exits before that frame's scale step.
			if(Mathf.RoundToInt(transform.position.y) == Mathf.RoundToInt(full_position.y))
			{
				break;
			}

            // Grows by deltaTime × 2 unless that would pass 1, then holds. At 0.9 with deltaTime
            // 0.1 the sum is 1.1, so the value stays 0.9.
            HalftoOne += (HalftoOne + Time.deltaTime * 2) > 1 ? 0 : Time.deltaTime * 2;

            float distance_chars_x = full_distance_chars_x * HalftoOne;
            float charBigingY = full_char1_y * HalftoOne;

            paper.scale = HalftoOne * Vector3.one;
			char1.scale = HalftoOne * Vector3.one;
            // Each button is placed from the previous one's x plus the scaled spacing, and all
            // take char1's z.
            char1Button.transform.localPosition = new Vector3(full_char1_x * HalftoOne, charBigingY, char1Button.transform.localPosition.z);
			char2.scale = HalftoOne * Vector3.one;
            char2Button.transform.localPosition = new Vector3(char1Button.transform.localPosition.x + distance_chars_x, charBigingY, char1Button.transform.localPosition.z);
			char3.scale = HalftoOne * Vector3.one;
            char3Button.transform.localPosition = new Vector3(char2Button.transform.localPosition.x + distance_chars_x, charBigingY, char1Button.transform.localPosition.z);
			char4.scale = HalftoOne * Vector3.one;
            char4Button.transform.localPosition = new Vector3(char3Button.transform.localPosition.x + distance_chars_x, charBigingY, char1Button.transform.localPosition.z);
			char5.scale = HalftoOne * Vector3.one;
            char5Button.transform.localPosition = new Vector3(char4Button.transform.localPosition.x + distance_chars_x, charBigingY, char1Button.transform.localPosition.z);
			char6.scale = HalftoOne * Vector3.one;
            char6Button.transform.localPosition = new Vector3(char5Button.transform.localPosition.x + distance_chars_x, charBigingY, char1Button.transform.localPosition.z);

			yield return 0;
		}

        GetComponent<tk2dSpriteAnimator>().Play("paper");

        // Drop phase: the buttons fall at 2500 units per second and are clamped to -600 on the
        // last step. From -55 that takes about 0.22 s of steps.
        float opened_char_y = -600;

        while (true)
        {
            float next_y = char1Button.transform.localPosition.y - Time.deltaTime * 2500;

            if (next_y > opened_char_y)
            {
                char1Button.transform.localPosition = new Vector3(char1Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char2Button.transform.localPosition = new Vector3(char2Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char3Button.transform.localPosition = new Vector3(char3Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char4Button.transform.localPosition = new Vector3(char4Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char5Button.transform.localPosition = new Vector3(char5Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char6Button.transform.localPosition = new Vector3(char6Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
            }
            else
            {
                char1Button.transform.localPosition = new Vector3(char1Button.transform.localPosition.x, opened_char_y, char1Button.transform.localPosition.z);
                char2Button.transform.localPosition = new Vector3(char2Button.transform.localPosition.x, opened_char_y, char1Button.transform.localPosition.z);
                char3Button.transform.localPosition = new Vector3(char3Button.transform.localPosition.x, opened_char_y, char1Button.transform.localPosition.z);
                char4Button.transform.localPosition = new Vector3(char4Button.transform.localPosition.x, opened_char_y, char1Button.transform.localPosition.z);
                char5Button.transform.localPosition = new Vector3(char5Button.transform.localPosition.x, opened_char_y, char1Button.transform.localPosition.z);
                char6Button.transform.localPosition = new Vector3(char6Button.transform.localPosition.x, opened_char_y, char1Button.transform.localPosition.z);
                break;
            }

            yield return 0;

			// AdIcon.Show runs on each pass, between two yields, so one drop step spans two
			// frames.
			AdIcon.Show();
			
			yield return 0;
		}
		
		// char1 is always clickable; the others get colliders only under the same mission checks
		// that setupStoryStage uses for their sprites.
		closeButton.SetActive(true);
		char1Button.collider.enabled = true;
		if (PlayerPrefs.GetString("mikasaMission") == "complete")
		{
			char2Button.collider.enabled = true;
		}
		if (Crypt.GetString("jeanMission") == "complete")
		{
			char3Button.collider.enabled = true;
		}
		if (Crypt.GetString("aniMission") == "complete")
		{
			char4Button.collider.enabled = true;
		}
		if (Crypt.GetString("rivayMission") == "complete")
		{
			char5Button.collider.enabled = true;
		}
		if (Crypt.GetString("hanjiMission") == "complete")
		{
			char6Button.collider.enabled = true;
		}

		Title.renderer.enabled = true;
		Infomation.renderer.enabled = true;
		StageDescription.renderer.enabled = true;
		
		charSelectHeader.SetActive(true);
		
		twitterButton.SetActive(true);
	}
	
	/// <summary>
	/// Runs OpenPaper in reverse. Inputs and texts go off first so nothing can be pressed
	/// mid-animation; then the buttons rise to full_char1_y, and the paper returns to myPosition
	/// while shrinking.
	/// </summary>
	IEnumerator ClosePaper()
	{
		AdIcon.Hide();
		
		audio.PlayOneShot(paper_close);
		closeButton.SetActive(false);
		bk.SetActive(false);
		
		char1Button.collider.enabled = false;
		char2Button.collider.enabled = false;
		char3Button.collider.enabled = false;
		char4Button.collider.enabled = false;
		char5Button.collider.enabled = false;
		char6Button.collider.enabled = false;
		
		Title.renderer.enabled = false;
		Infomation.renderer.enabled = false;
		StageDescription.renderer.enabled = false;
		
		charSelectHeader.SetActive(false);

		twitterButton.SetActive(false);
		
		GetComponent<tk2dSpriteAnimator>().Play("paperClose");

        // Buttons rise at 2500 units per second from the opened y and clamp at -55, the same y
        // they held when the open flight ended.
        float char_y = full_char1_y;
        while (true)
        {
            float next_y = char1Button.transform.localPosition.y + Time.deltaTime * 2500;

            if (next_y < char_y)
            {
                char1Button.transform.localPosition = new Vector3(char1Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char2Button.transform.localPosition = new Vector3(char2Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char3Button.transform.localPosition = new Vector3(char3Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char4Button.transform.localPosition = new Vector3(char4Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char5Button.transform.localPosition = new Vector3(char5Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
                char6Button.transform.localPosition = new Vector3(char6Button.transform.localPosition.x, next_y, char1Button.transform.localPosition.z);
            }
            else
            {
                char1Button.transform.localPosition = new Vector3(char1Button.transform.localPosition.x, char_y, char1Button.transform.localPosition.z);
                char2Button.transform.localPosition = new Vector3(char2Button.transform.localPosition.x, char_y, char1Button.transform.localPosition.z);
                char3Button.transform.localPosition = new Vector3(char3Button.transform.localPosition.x, char_y, char1Button.transform.localPosition.z);
                char4Button.transform.localPosition = new Vector3(char4Button.transform.localPosition.x, char_y, char1Button.transform.localPosition.z);
                char5Button.transform.localPosition = new Vector3(char5Button.transform.localPosition.x, char_y, char1Button.transform.localPosition.z);
                char6Button.transform.localPosition = new Vector3(char6Button.transform.localPosition.x, char_y, char1Button.transform.localPosition.z);
                break;
            }

            yield return 0;
        }

        // Shrinks by 2 per second and never goes below 0; over the roughly quarter-second return
        // it falls by about 0.5.
        float OneToHalf = 1;
        float moveSpeed = Vector3.Distance(transform.position, myPosition);
        // During the shrink char1 starts from -200 rather than -180, and its z is forced to -1,
        // which the other buttons copy.
        float small_char1_x = -200.0f;
        while (true)
        {
            transform.position = Vector3.MoveTowards(transform.position, myPosition, Time.deltaTime * moveSpeed * 4);
            // Exact comparison works because MoveTowards returns the target itself once the
            // remaining distance fits in one step.
            if (transform.position == myPosition)
            {
                break;
            }

            OneToHalf -= OneToHalf - Time.deltaTime * 2 < 0 ? 0 : Time.deltaTime * 2;
            float distance_chars_x = full_distance_chars_x * OneToHalf;
            float charSmallingY = full_char1_y * OneToHalf;

            paper.scale = OneToHalf * Vector3.one;
            char1.scale = OneToHalf * Vector3.one;
            char1Button.transform.localPosition = new Vector3(small_char1_x * OneToHalf, charSmallingY, -1);
            char2.scale = OneToHalf * Vector3.one;
            char2Button.transform.localPosition = new Vector3(char1Button.transform.localPosition.x + distance_chars_x, charSmallingY, char1Button.transform.localPosition.z);
            char3.scale = OneToHalf * Vector3.one;
            char3Button.transform.localPosition = new Vector3(char2Button.transform.localPosition.x + distance_chars_x, charSmallingY, char1Button.transform.localPosition.z);
            char4.scale = OneToHalf * Vector3.one;
            char4Button.transform.localPosition = new Vector3(char3Button.transform.localPosition.x + distance_chars_x, charSmallingY, char1Button.transform.localPosition.z);
            char5.scale = OneToHalf * Vector3.one;
            char5Button.transform.localPosition = new Vector3(char4Button.transform.localPosition.x + distance_chars_x, charSmallingY, char1Button.transform.localPosition.z);
            char6.scale = OneToHalf * Vector3.one;
            char6Button.transform.localPosition = new Vector3(char5Button.transform.localPosition.x + distance_chars_x, charSmallingY, char1Button.transform.localPosition.z);

            yield return 0;
        }
		// Restores list input and the name, then snaps to myPosition; the scale keeps whatever
		// value the last frame set.
		openButton.SetActive(true);
		ScrollableArea.gameObject.collider.enabled = true;
		StageNameObject.renderer.enabled = true;
		transform.position = myPosition;
	}
	
	/// <summary>
	/// Gives all three button states the same sprite name, so pressing doesn't swap images, then
	/// sends UpdateSpriteIds to any component on the object that defines it.
	/// </summary>
	private void setSpriteToButton(GameObject go, string name)
	{
        tk2dButton button = go.GetComponent<tk2dButton>();
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
		
        sprite.SetSprite(name);
        button.buttonDownSprite = name;
        button.buttonUpSprite = name;
        button.buttonPressedSprite = name;
		
        go.SendMessage("UpdateSpriteIds");
	}
	
}
