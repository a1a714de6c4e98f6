/*
 * Drives the menu scenes with Host commands and frame steps, checking what each screen writes to
 * PlayerPrefs and Crypt and which scene it loads next. Script looks up a component on MainCamera
 * in the current scene, so the tests fetch it again after each LoadLevel. Scene changes go through
 * ScreenTransition and take several frames, which is why sends are followed by "frames 40".
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The screens around the runs.</summary>
public class ScreenTests : GameTest
{
	static T Script<T>() where T : Component { return GameObject.Find("MainCamera").GetComponent<T>(); }

	[Fact]
	public void EachSelectionStoresItsModeAndGoesThroughTheTransition()
	{
		Host.Start("Title");
		// The first 30 frames let the title settle before the send; the 40 after cover the
		// transition.
		string log = Play("frames 30", "send MainCamera SelectSmileMode", "frames 40");
		// SelectSmileMode stores Mode 4 and the character CleanRivay before moving on.
		Assert.Equal(4, PlayerPrefs.GetInt("Mode"));
		Assert.Equal("CleanRivay", PlayerPrefs.GetString("Char"));
		Assert.Contains("Scene: ScreenTransition", log);
		Assert.Equal("GameMainSmile", Application.loadedLevelName);

		// difficulty is set before the move so the test can check that the stage select keeps it
		// while setting Mode to 5.
		Crypt.SetString("difficulty", "Easy");
		Play("send MainCamera MoveStoryStageSelect", "frames 40");
		Assert.Equal("StorySelect", Application.loadedLevelName);
		Assert.Equal("Easy", Crypt.GetString("difficulty"));
		Assert.Equal(5, PlayerPrefs.GetInt("Mode"));

		// Entering ScreenTransition on its own lands back on Title within two frames.
		Application.LoadLevel("ScreenTransition");
		Engine.Frames(2);
		Assert.Equal("Title", Application.loadedLevelName);

		Play("send MainCamera MoveSceneRegist", "frames 40");
		Assert.Equal("Regist", Application.loadedLevelName);
	}

	[Fact]
	public void ModeSelectShowsWhatIsUnlockedAndPlaysTheNewModesEffectOnce()
	{
		Host.Start("Title");
		// willable marks a mode that was just unlocked: the first ModeSelect visit shows it and
		// rewrites it to able, so the effect plays only once.
		Crypt.SetString("ableSmilemode", "willable");
		Application.LoadLevel("ModeSelect");
		Engine.Frames(2);
		ModeButtonManager modes = Script<ModeButtonManager>();
		Assert.True(modes.mikasaMission.activeSelf);
		Assert.True(modes.SmileOn.activeSelf);
		Assert.False(modes.SmileOff.activeSelf);
		Assert.Equal("able", Crypt.GetString("ableSmilemode"));
		Assert.False(modes.MusouRivayOn.activeSelf);
		Assert.False(modes.Election.activeSelf);

		// mikasaMission is read from plain PlayerPrefs here; once it is complete its lock hides,
		// and showelection 1 opens the election panel until CloseElection.
		PlayerPrefs.SetString("mikasaMission", "complete");
		Crypt.SetInt("showelection", 1);
		Application.LoadLevel("ModeSelect");
		Engine.Frames(2);
		modes = Script<ModeButtonManager>();
		Assert.False(modes.mikasaMission.activeSelf);
		Assert.True(modes.Election.activeSelf);
		Host.Run("send MainCamera CloseElection");
		Assert.False(modes.Election.activeSelf);

		StoryModeSelect story = GameObject.Find("StoryModeSelect").GetComponent<StoryModeSelect>();
		Host.Run("send StoryModeSelect open");
		Assert.True(story.window.activeSelf);
		Host.Run("send StoryModeSelect close");
		Assert.False(story.window.activeSelf);

		Application.LoadLevel("Tutorial");
		Engine.Frames(2);
		TutorialPage page = Script<TutorialPage>();
		Host.Run("send MainCamera deleteHowTo1");
		Assert.False(page.HowTow1.activeSelf);
	}

	[Fact]
	public void OnlyUnlockedCharactersCanBeChosenAndLetsgoStartsTheirScene()
	{
		Host.Start("Title");
		// Only rivayMission is complete, so only Rivay's button takes touches and only Rivay's
		// portrait is drawn.
		Crypt.SetString("rivayMission", "complete");
		Application.LoadLevel("CharacterSelect");
		Engine.Frames(2);
		CharSelectButtons buttons = Script<CharSelectButtons>();
		Assert.True(buttons.rivayButton.collider.enabled);
		Assert.True(buttons.rivay.renderer.enabled);
		Assert.False(buttons.mikasaButton.collider.enabled);
		Assert.False(buttons.jean.renderer.enabled);

		Confirm confirm = GameObject.Find("Confirm").GetComponent<Confirm>();
		Host.Run("send Confirm SelectJean");
		Assert.True(confirm.window.activeSelf);
		Host.Run("send Confirm Hide");
		// Hide clears the pending choice name as well as closing the window.
		Assert.Equal(string.Empty, confirm.fucName);
		Assert.False(confirm.window.activeSelf);

		// Letsgo starts the scene of the choice made just before it and stores that character in
		// Char.
		Play("send Confirm SelectRivay", "send Confirm Letsgo", "frames 40");
		Assert.Equal("Rivay", PlayerPrefs.GetString("Char"));
		Assert.Equal("GameMainRivay", Application.loadedLevelName);
	}

	[Fact]
	public void TheResultSweepsThenShowsTheScorePortraitAndAds()
	{
		Host.Start("Title");
		// Mode 0 with Ani: the score and Ani's portrait show at once, and the ads stay hidden
		// until the sweep ends.
		PlayerPrefs.SetString("Char", "Ani");
		PlayerPrefs.SetInt("Mode", 0);
		PlayerPrefs.SetInt("gameScore", 31);
		Application.LoadLevel("Result");
		Engine.Frames(2);
		GameOverAnimation result = Script<GameOverAnimation>();
		Assert.Equal("31", Host.Text("Score"));
		Assert.True(Script<GameOverCharSelect>().Ani.renderer.enabled);
		Assert.False(Script<GameOverCharSelect>().Elen.renderer.enabled);
		Assert.False(result.AdIcon.activeSelf);

		// After 60 frames the hand has swept past x 400, both panels sit at their end positions
		// and the ads are shown.
		Engine.Frames(60);
		Assert.True(result.hand.transform.position.x >= 400);
		Assert.Equal(new Vector3(490, 480, -30), result.black.transform.position);
		Assert.Equal(new Vector3(320, 480, -40), result.result.transform.position);
		Assert.True(result.AdIcon.activeSelf);
		Assert.True(result.AdBottom.activeSelf);

		// In Mode 3, Result goes on to Levelup by itself within 80 frames.
		PlayerPrefs.SetInt("Mode", 3);
		Application.LoadLevel("Result");
		Engine.Frames(80);
		Assert.Equal("Levelup", Application.loadedLevelName);
	}

	[Fact]
	public void LevelupCreditsBonusesAndTheRunRaisesLevelsAndReportsOnlyAChange()
	{
		Host.Start("Title");
		PlayerPrefs.SetString("Char", "Elen");
		Application.LoadLevel("Levelup");
		Engine.Frames(300);
		// With nothing earned the run sends no report, so the server holds an empty string.
		Assert.Equal(string.Empty, Stored("http://ranking-server.example/shingekirittai/ranktotal_update.php"));

		// Worked total: 100 bonus plus 50 story bonus plus 250 score gives 400 for character 1
		// (Elen here), which reaches level 2; the bonus type and story bonus are spent back to 0.
		Crypt.SetInt("BonusType", 1);
		Crypt.SetInt("BonusCount", 100);
		Crypt.SetInt("StoryBonusCount_1", 50);
		Crypt.SetInt("myScoreLVUP", 250);
		Application.LoadLevel("Levelup");
		Engine.Frames(600);
		Assert.Equal(400, Crypt.GetInt("c1total"));
		Assert.Equal(400, Crypt.GetInt("myScoreLVUPTotal"));
		Assert.Equal(2, Crypt.GetInt("c1lv"));
		Assert.Equal(0, Crypt.GetInt("BonusType"));
		Assert.Equal(0, Crypt.GetInt("StoryBonusCount_1"));
		Assert.Equal("訓練兵", Crypt.GetString("myRank"));
		Assert.Equal("locked", Crypt.GetString("jeanMission"));
		string report = Stored("http://ranking-server.example/shingekirittai/ranktotal_update.php");
		// The report carries the stored encrypted values, URL-escaped, not the plain numbers.
		Assert.Contains("char1score_level=" + Uri.EscapeDataString(Crypt.GetRaw("c1total")), report);
		Assert.Contains("totalscore_level=" + Uri.EscapeDataString(Crypt.GetRaw("myScoreLVUPTotal")), report);
	}

	[Fact]
	public void RanksAndBonusTypesUnlockCharacters()
	{
		Host.Start("Title");
		// 12000 points each for characters 1, 3 and 4, BonusType 10 and stages 21 to 35 cleared by
		// all four characters raise the rank and unlock missions, though aniMission only reaches
		// can_challenge.
		Crypt.SetInt("c1total", 12000);
		Crypt.SetInt("c3total", 12000);
		Crypt.SetInt("c4total", 12000);
		Crypt.SetInt("BonusType", 10);
		for (int stage = 21; stage <= 35; stage++)
			for (int character = 1; character <= 4; character++) Crypt.SetInt("StoryStage" + stage + "char" + character, 1);
		Application.LoadLevel("Levelup");
		// 3000 frames leave time for the whole level count-up.
		Engine.Frames(3000);
		Assert.Equal("complete", PlayerPrefs.GetString("mikasaMission"));
		Assert.Equal(10, Crypt.GetInt("c4lv"));
		Assert.Equal("兵士長", Crypt.GetString("myRank"));
		Assert.Equal("complete", Crypt.GetString("jeanMission"));
		Assert.Equal("complete", Crypt.GetString("rivayMission"));
		Assert.Equal("can_challenge", Crypt.GetString("aniMission"));
		Assert.Equal("complete", Crypt.GetString("hanjiMission"));
	}
}
