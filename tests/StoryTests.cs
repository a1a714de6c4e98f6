/*
 * Plays story stages in GameMainStory with the Crypt stage settings written directly. Stage zeroes
 * the goal keys and sets a town stage with three lives and giant mode 1. It then lays the given
 * name and value pairs over these and loads the scene, booting Title first if nothing is loaded.
 * Ended reads the StoryGameEnd flag the run sets when it finishes, and Kill sends ApplyScore to
 * ScoreNum for the named giant.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>A story run, with the stage settings StorySelectButton writes.</summary>
public class StoryTests : RunTest
{
	static GameManagerStory Manager { get { return GameObject.Find("MainCamera").GetComponent<GameManagerStory>(); } }
	static bool Ended { get { return PlayerPrefs.GetInt("StoryGameEnd") == 1; } }

	/// <summary>Starts the stage with these settings (name, value pairs) over a plain one.</summary>
	static void Stage(params object[] settings)
	{
		// An empty loaded level name means no scene exists yet, so the host is started.
		if (Application.loadedLevelName == string.Empty) Host.Start("Title");
		PlayerPrefs.SetInt("Mode", 5);
		PlayerPrefs.SetString("Char", "Elen");
		// Zeroing these first keeps goals from an earlier Stage call out of the next run.
		foreach (string key in new[] { "StoryTimeAttack", "StoryTimeSurvival", "StoryMustKill", "StoryGiantMax", "StoryMutant2Max", "StoryMutant3Max", "StoryGasMeter", "StoryGasBomb", "Giant5Count", "Giant6Count" })
			Crypt.SetInt(key, 0);
		Crypt.SetString("StoryStage", "StageStoryTown");
		Crypt.SetInt("StoryLife", 3);
		Crypt.SetInt("StoryGiantMode", 1);
		// Settings come in name and value pairs; a string value goes through SetString and
		// anything else is cast to int, so an odd count or a non-int value throws.
		for (int i = 0; i < settings.Length; i += 2)
			if (settings[i + 1] is string) Crypt.SetString((string)settings[i], (string)settings[i + 1]);
			else Crypt.SetInt((string)settings[i], (int)settings[i + 1]);
		Application.LoadLevel("GameMainStory");
		Engine.Frames(5);
	}

	static void Kill(string giant) { Host.Run("send ScoreNum ApplyScore " + giant); }

	[Fact]
	public void EachStageBringsItsSkyColoursAndSparks()
	{
		Stage("StoryStage", "StageStorySunset");
		Assert.NotNull(GameObject.Find("StageStorySunset(Clone)"));
		// The sunset sky is parented to the main camera, and the stage name and score turn white.
		Assert.Equal(Camera.main.transform, GameObject.Find("StorySkySunset2(Clone)").transform.parent);
		Assert.Equal(Color.white, GameObject.Find("StageName").GetComponent<tk2dTextMesh>().color);
		Assert.Equal(Color.white, GameObject.Find("ScoreNum").GetComponent<tk2dTextMesh>().color);

		Stage("StoryStage", "StageStoryWallSide");
		Assert.True(Manager.fire_sparks.activeSelf);
		Assert.Equal("FeverCamera", Manager.FireSparksInFeverCam.transform.parent.name);
		Assert.False(Manager.FireSparksInFeverCam.activeSelf);
		// Each spark pair loops back to its own start.
		Application.LoadLevel("GameMainStory");
		Engine.Frame();
		FireSparks sparks = Manager.fire_sparks.GetComponent<FireSparks>();
		// Spark 1 starts at y 1000 and its partner at 900; after a loop, each must be back at
		// exactly that start.
		sparks.spark1.transform.localPosition = new Vector3(0, 1000, 0);
		sparks.spark1_2.transform.localPosition = new Vector3(0, 900, 0);
		Engine.Frames(5);
		for (int i = 0; i < 200 && sparks.spark1.transform.localPosition.y > 1000; i++) Engine.Frame();
		Assert.Equal(new Vector3(0, 1000, 0), sparks.spark1.transform.localPosition);
		Assert.Equal(new Vector3(0, 900, 0), sparks.spark1_2.transform.localPosition);

		Stage("StoryStage", "StageStoryUtgardCastle");
		// Loading the Utgard castle stage rewrites StoryStage to its second variant.
		Assert.Equal("StageStoryUtgardCastle2", Crypt.GetString("StoryStage"));
	}

	[Fact]
	public void AllGoalsClearTheStageRecordTheBestAndGiveTheFirstClearBonusOnce()
	{
		// Goals are two giants and one Giant5 kind; the two Giant1 kills alone must not end the
		// run, and the Giant5 hit does.
		Stage("StoryNumber", 4, "StoryGiantMax", 2, "StoryMutant2Max", 1, "StoryClearBonus", 100);
		Kill("Giant1(Clone)");
		Kill("Giant1(Clone)");
		Assert.False(Ended);
		GameObject.Instantiate(Resources.Load("Giant5")).name = "Giant5";
		Host.Run("send Giant5 HitDamage");
		Assert.True(Ended);
		Engine.Frames(60);
		Assert.True(Manager.StoryClearWindow.activeSelf);
		// Clearing stage 4 as character 1 records a best of 4, marks StoryStage4char1 and credits
		// the 100 bonus.
		Assert.Equal(4, Crypt.GetInt("hightStory"));
		Assert.Equal(1, Crypt.GetInt("StoryStage4char1"));
		Assert.Equal(100, Crypt.GetInt("StoryBonusCount_1"));
		Assert.True(Manager.adIconResult.shown);
		Assert.False(Manager.checkGameStatus());

		// Clearing stage 4 again leaves StoryBonusCount_1 at 100, so the first-clear bonus is not
		// added twice.
		Stage("StoryNumber", 4, "StoryGiantMax", 1, "StoryClearBonus", 100);
		Kill("Giant1(Clone)");
		Engine.Frames(60);
		Assert.True(Manager.StoryClearWindow.activeSelf);
		Assert.Equal(100, Crypt.GetInt("StoryBonusCount_1"));
	}

	[Fact]
	public void TimeRunsDownToASurvivalClearOrATimeAttackFail()
	{
		// A survival time of 2 is not over at frame 100 but is over by frame 140, which counts as
		// a clear.
		Stage("StoryTimeSurvival", 2);
		Engine.Frames(100);
		Assert.False(Ended);
		Engine.Frames(40);
		Assert.True(Ended);
		Engine.Frames(60);
		Assert.True(Manager.StoryClearWindow.activeSelf);

		// A time attack of 1 with five giants to kill runs out within 120 frames and fails.
		Stage("StoryTimeAttack", 1, "StoryGiantMax", 5);
		Engine.Frames(120);
		Assert.True(Ended);
		Assert.True(Manager.StoryFailWindow.activeSelf);
		Assert.False(Manager.StoryClearWindow.activeSelf);
	}

	[Fact]
	public void AnEscapeWithMustKillNoLivesOrTooFewMutantsLeftFail()
	{
		Stage("StoryMustKill", 1, "StoryGiantMax", 5);
		// With MustKill set, swinging until the run ends gives a fail even after some kills.
		Swing(3000, () => Ended);
		Assert.True(Manager.StoryLiveDestroyGiantCount > 0);
		Engine.Frames(60);
		Assert.True(Manager.StoryFailWindow.activeSelf);

		Stage("StoryLife", 1, "StoryGiantMax", 5);
		GiantAttacks();
		Assert.True(Ended);

		// One Giant6 is required and placed 300 to the right of the player; when the run ends it
		// must be counted and gone.
		Stage("StoryMutant3Max", 1, "Giant6Count", 1, "StoryGiantMax", 5);
		GameObject runner = (GameObject)GameObject.Instantiate(Resources.Load("Giant6"), Player.transform.position + new Vector3(300, 0, 0), Quaternion.identity);
		for (int i = 0; i < 600 && !Ended; i++) Engine.Frame();
		Assert.Equal(1, Manager.StoryDestroyGiant6Count);
		Assert.True(Ended);
		Assert.Null(GameObject.Find(runner.name));
	}

	[Fact]
	public void EachWireSpendsGasAnEmptyMeterHoldsTheWireAndTheGasBombRefills()
	{
		// A gas meter of 2: two wires empty it, and a third touch leaves onFireFst unchanged.
		Stage("StoryGasMeter", 2, "StoryGasBomb", 1, "StoryGiantMax", 5);
		Gas gas = GameObject.Find("Gas").GetComponent<Gas>();
		Host.Run("touch 500 800");
		Engine.Frames(20);
		Host.Run("touch 500 800");
		Assert.Equal(0, gas.gascount);
		bool fst = Player.GetComponent<PlayerController>().onFireFst;
		Host.Run("touch 500 800");
		Assert.Equal(fst, Player.GetComponent<PlayerController>().onFireFst);

		GameObject bomb = GameObject.Find("GasBomb");
		// Swings until the gas bomb shows; touching it at 400, 600 refills the meter to 2.
		Swing(3000, () => bomb.renderer.enabled);
		Host.Run("touch 400 600");
		Assert.Equal(2, gas.gascount);

		// With a meter of 0, the counter reads 20 after a wire.
		Stage("StoryGasMeter", 0, "StoryGiantMax", 5);
		Host.Run("touch 500 800");
		Assert.Equal(20, GameObject.Find("Gas").GetComponent<Gas>().gascount);
	}

	[Fact]
	public void AServedCardOpensAndStageFourIsClearedByCuttingItsTwoJumpers()
	{
		Host.Start("Title");
		Crypt.SetInt("hightStory", 3);
		Play("send MainCamera MoveStoryStageSelect", "frames 60");
		// A stage card starts hidden until OpenPaper reveals its goal text.
		Assert.Equal("(hidden)", Host.Text("Title#4"));
		Play("send StoryStageButton(Clone)#4 OpenPaper", "frames 60");
		Assert.Equal("奇行種を2体討伐せよ", Host.Text("Title#4"));
		Assert.NotNull(GameObject.Find("closeButton"));

		Play("send StoryStageButton(Clone)#4 moveStoryStageChar1", "frames 60");
		Assert.Equal("GameMainStory", Application.loadedLevelName);
		GameObject bomb = GameObject.Find("GasBomb");
		for (int cut = 0; cut < 2; cut++)
		{
			GameObject jumper = null;
			// Up to 6000 steps: take the gas bomb when it shows, fire a wire every 20th step,
			// otherwise step a frame, until a walking Giant5 appears.
			for (int i = 0; i < 6000 && jumper == null && !Ended; i++)
			{
				if (bomb.renderer.enabled) Host.Run("touch 400 600");
				else if (i % 20 == 0) Host.Run("touch 500 800");
				else Engine.Frame();
				jumper = Array.Find(GameObject.FindGameObjectsWithTag("Enemy"), g => g.name == "Giant5(Clone)" && g.GetComponent<tk2dSpriteAnimator>().IsPlaying("walk"));
			}
			Assert.False(Ended);
			// Each cut jumper counts toward the goal, and the second cut clears the stage.
			jumper.SendMessage("HitDamage");
		}
		Assert.True(Ended);
		Engine.Frames(60);
		Assert.True(Manager.StoryClearWindow.activeSelf);
		Assert.Equal(4, Crypt.GetInt("hightStory"));
	}

	[Fact]
	public void TheJumperJumpsOnItsWalkAndMixedStagesDrawFromTheirCounts()
	{
		// Giant mode 99 draws from the per-kind counts; once two enemies have appeared, both
		// counts are used up.
		Stage("StoryGiantMode", 99, "Giant5Count", 1, "Giant0Count", 1, "StoryGiantMax", 5);
		Swing(6000, () => GameObject.FindGameObjectsWithTag("Enemy").Length >= 2 || Ended);
		Assert.Equal(0, Manager.GiantCount[5] + Manager.GiantCount[0]);
		GameObject jumper = GameObject.Find("Giant5(Clone)");
		Assert.NotNull(jumper);
		// Within fifteen frames of its walk, the jumper switches to jump and rises.
		float y = jumper.transform.position.y;
		Engine.Frames(15);
		Assert.Equal("jump", jumper.GetComponent<MutantGiant2Move>().move_stat);
		Assert.True(jumper.transform.position.y > y);
	}
}
