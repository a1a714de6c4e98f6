/*
 * Checks the parts of the game that reach the local server: the settings download on the title,
 * the story stage list on StorySelect, and the ranking, share, level and story reports. Test data
 * comes from settings.xml and story.xml beside the test binaries. Tests that edit or hide these
 * files restore them in a finally, so later tests see them unchanged. Stored reads what the server
 * kept for the player's myHash.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The settings download, from the stand-in server.</summary>
public class SettingsTests : GameTest
{
	[Fact]
	public void EachValueIsStoredUnderItsKeyAndDownloadedAtMostOnceAMinute()
	{
		Host.Start("Title");

		// Some settings, such as nendRate, go to plain PlayerPrefs; iconWebRate and the package
		// name go only through Crypt.
		Assert.Equal(5, PlayerPrefs.GetInt("nendRate"));
		Assert.Equal(3, PlayerPrefs.GetInt("bigNendRate"));
		Assert.Equal(1, PlayerPrefs.GetInt("adEnable"));
		Assert.Equal(5, Crypt.GetInt("iconWebRate"));
		Assert.Equal("example.shingeki.app", Crypt.GetString("shingekiadpackage"));
		Assert.False(PlayerPrefs.HasKey("shingekiadpackage"));

		// A local change survives a title reload and a pause within the minute, which shows that
		// no new download happened.
		PlayerPrefs.SetInt("nendRate", 9);
		Application.LoadLevel("Title");
		Play("frames 1", "pause");
		Assert.Equal(9, PlayerPrefs.GetInt("nendRate"));

		// Moving getSettingXmlTime two minutes back lets the next pause download again and restore
		// the server's 5.
		PlayerPrefs.SetString("getSettingXmlTime", DateTime.Now.AddMinutes(-2).ToString());
		Play("pause");
		Assert.Equal(5, PlayerPrefs.GetInt("nendRate"));
	}

	[Fact]
	public void AValueThatIsNotANumberLeavesTheStoredOne()
	{
		string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml");
		string original = File.ReadAllText(file);
		try
		{
			// nendorate is made non-numeric, so the stored 7 stays; showelection in the same file
			// still updates to 1.
			File.WriteAllText(file, original.Replace("<nendorate>5<", "<nendorate>many<").Replace("<showelection>0<", "<showelection>1<"));
			PlayerPrefs.SetInt("nendRate", 7);
			Host.Start("Title");
			Assert.Equal(7, PlayerPrefs.GetInt("nendRate"));
			Assert.Equal(1, Crypt.GetInt("showelection"));
		}
		finally { File.WriteAllText(file, original); }
	}
}

/// <summary>The story stage select, from the server's stage list.</summary>
public class StorySelectTests : GameTest
{
	/// <summary>
	/// Returns the ScrollContainer child whose StoryNumber matches, or null if none does.
	/// </summary>
	static StorySelectButton Button(int storyNumber)
	{
		Transform list = GameObject.Find("ScrollContainer").transform;
		for (int i = 0; i < list.childCount; i++)
			if (list.GetChild(i).GetComponent<StorySelectButton>().StoryNumber == storyNumber) return list.GetChild(i).GetComponent<StorySelectButton>();
		return null;
	}

	[Fact]
	public void EachStageIsAButtonSealedTwoAboveTheBestAndAHeroStartsIt()
	{
		Host.Start("Title");
		Crypt.SetInt("hightStory", 2);
		Play("send MainCamera MoveStoryStageSelect", "frames 60");
		Assert.Equal("StorySelect", Application.loadedLevelName);

		// Six stages from the server give six buttons; stages 5 and 6 sit at x 170 and 470, both
		// at y 450.
		Assert.Equal(6, GameObject.Find("ScrollContainer").transform.childCount);
		Assert.Equal(new Vector3(170, 450, -3.1f), Button(5).transform.position);
		Assert.Equal(new Vector3(470, 450, -3.1f), Button(6).transform.position);
		Assert.Equal("壁際", Button(4).StageNameObject.GetComponent<tk2dTextMesh>().text);
		// With a best of 2, stage 4 (two above) is sealed, with the seal sprite and no character
		// button, while stage 3 stays open.
		Assert.Equal("羊皮紙封", Button(4).GetComponent<tk2dSprite>().spriteName);
		Assert.False(Button(4).char1Button.activeSelf);
		Assert.NotEqual("羊皮紙封", Button(3).GetComponent<tk2dSprite>().spriteName);
		Assert.True(Button(3).char1Button.activeSelf);

		// Within the hour the cached list is used, not the server's.
		Crypt.SetString("StageConf", "<stages><stage StoryNumber=\"1\"><StageName>cached</StageName><StoryStage>StageStorySunset</StoryStage><StoryLife>4</StoryLife></stage></stages>");
		Application.LoadLevel("StorySelect");
		Engine.Frames(30);
		Assert.Equal(1, GameObject.Find("ScrollContainer").transform.childCount);

		// A failed download in the next hour keeps the cached list.
		string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "story.xml");
		// Moving story.xml aside makes the download fail; lastLoadStage is set so that a download
		// is attempted.
		File.Move(file, file + ".off");
		try
		{
			PlayerPrefs.SetString("lastLoadStage", "2000010100");
			Application.LoadLevel("StorySelect");
			Engine.Frames(30);
			Assert.Equal(1, GameObject.Find("ScrollContainer").transform.childCount);
		}
		finally { File.Move(file + ".off", file); }

		// Choosing character 3 stores Mode 5 and Char Jean and copies the cached stage's name and
		// lives into Crypt.
		Play("send StoryStageButton(Clone) moveStoryStageChar3", "frames 60");
		Assert.Equal("GameMainStory", Application.loadedLevelName);
		Assert.Equal(5, PlayerPrefs.GetInt("Mode"));
		Assert.Equal("Jean", PlayerPrefs.GetString("Char"));
		Assert.Equal("cached", Crypt.GetString("StageName"));
		Assert.Equal(4, Crypt.GetInt("StoryLife"));
	}
}

/// <summary>The ranking, and the server-reaching parts of the story run, the result and the level-up screens.</summary>
public class RankingTests : GameTest
{
	[Fact]
	public void ANewPlayerRegistersSeesTheListAndChangesMode()
	{
		Host.Start("Title");
		PlayerPrefs.SetInt("myScore", 120);
		PlayerPrefs.SetInt("myScoreH", 33);
		// A player with no name who asks for the ranking is sent to Regist first.
		Play("frames 30", "send MainCamera MoveSceneRankingNormal", "frames 40");
		Assert.Equal("Regist", Application.loadedLevelName);

		// Types the name and touches two points on Regist, which saves the name and opens Ranking.
		Play("type Mikasa", "touch 325 345", "touch 235 345", "frames 3");
		Assert.Equal("Ranking", Application.loadedLevelName);
		Assert.Equal("Mikasa", PlayerPrefs.GetString("myName"));
		// The shown name has the rank title from Crypt appended.
		Assert.Equal("Mikasa訓練兵", Host.Text("myName"));
		Assert.Equal("120", Host.Text("myScore"));
		// The list is 0-based, so rank r is at index r - 1.
		int rank = int.Parse(Host.Text("myRank"));
		Assert.Equal("Mikasa", Host.Text("rankingNameList" + (rank - 1)));
		Assert.Equal("120", Host.Text("rankingScoreList" + (rank - 1)));

		// ModeChange cycles through three entries: one press gives Hard, and two more come back to
		// Normal.
		Play("send ModeButton ModeChange", "frames 1");
		Assert.Equal("rankingHard", Host.Text("label"));
		Assert.Equal("33", Host.Text("myScore"));
		Play("send ModeButton ModeChange", "send ModeButton ModeChange", "frames 1");
		Assert.Equal("rankingNormal", Host.Text("label"));
		Assert.Equal("120", Host.Text("myScore"));

		Application.LoadLevel("Title");
		Play("frames 30", "send MainCamera MoveSceneRankingNormal", "frames 40");
		Assert.Equal("Ranking", Application.loadedLevelName);
	}

	[Fact]
	public void RegisteringInLevelUpModeReturnsToLevelup()
	{
		Host.Start("Title");
		Play("frames 30", "send MainCamera SelectLevelupMode", "frames 40");
		Assert.Equal("Regist", Application.loadedLevelName);
		// In level-up mode with no typed name, the default name is saved and the flow returns to
		// Levelup.
		Play("touch 325 345", "touch 235 345", "frames 3");
		Assert.Equal("Levelup", Application.loadedLevelName);
		Assert.Equal("エレンのなまえ", PlayerPrefs.GetString("myName"));
	}

	[Fact]
	public void TheShareMessageTheLevelReportAndTheStoryBestReachTheServer()
	{
		Host.Start("Title");
		PlayerPrefs.SetInt("gameScore", 57);
		PlayerPrefs.SetInt("Mode", 1);
		Application.LoadLevel("Result");
		// Display builds the share text from mode 1 and score 57; Send opens a URL with the same
		// values, caught from the log.
		string log = Play("frames 2", "send Twitter Display", "frames 2", "send Twitter Send");
		Assert.Equal("ハードモードで巨人を57体討伐した！", Host.Text("TwitterText"));
		Assert.Contains("OpenURL: http://scores.example/shingekirittai/twitter/oauth-start.php?com=1&point=57&mode=1", log);

		PlayerPrefs.SetString("Char", "Elen");
		Crypt.SetInt("myScoreLVUP", 250);
		Application.LoadLevel("Levelup");
		// 900 frames finish the level run, whose report holds the encrypted c1total.
		Engine.Frames(900);
		string report = Uri.UnescapeDataString(Stored("http://ranking-server.example/shingekirittai/ranktotal_update.php"));
		Assert.Contains("char1score_level=" + Crypt.GetRaw("c1total"), report);
		Assert.Equal(250, Crypt.GetInt("c1total"));

		PlayerPrefs.SetInt("Mode", 5);
		Crypt.SetInt("StoryNumber", 3);
		Application.LoadLevel("GameMainStory");
		// checkGameStatus ends the stage 3 run; the report body is d= followed by encrypted text
		// that Crypt.Decrypt turns into the hash and the best stage.
		Play("frames 5", "send MainCamera checkGameStatus", "frames 120");
		string story = Uri.UnescapeDataString(Stored("http://score.example/regist_info.php"));
		Assert.StartsWith("d=", story);
		Assert.Equal("hash=" + PlayerPrefs.GetString("myHash") + "&hightStory=3", Crypt.Decrypt(story.Substring(2)));
	}
}
