/*
 * Tests for the character specials, the Mikasa and Ani challenges, and the smile and musou modes.
 * Each test starts a run with the RunTest helpers or with host command strings: "send" names an
 * object and a message, and "frames" advances the game. It then steps the engine frame by frame,
 * using loops capped at a fixed frame count, and checks renderers, player flags, the loaded scene
 * name, the score and saved challenge states. The PlayerPrefs and Crypt values written during one
 * run are what the next check reads, so the order of the steps inside each test matters.
 */
using UnityEngine;
using Xunit;

/// <summary>The character specials.</summary>
public class SpecialsTests : RunTest
{
	/// <summary>
	/// Starts a fever the way the tests do: five CountStar commands, then up to 240 frames waiting
	/// for onFever. The Assert fails the test if the fever has not begun by then. The player is
	/// returned while its fever is running, so callers can count the frames until it ends.
	/// </summary>
	static PlayerController Fever()
	{
		for (int i = 0; i < 5; i++) Host.Run("send FeverStar CountStar");
		PlayerController player = Player.GetComponent<PlayerController>();
		for (int i = 0; i < 240 && !player.onFever; i++) Engine.Frame();
		Assert.True(player.onFever);
		return player;
	}

	/// <summary>
	/// Steps frames while onFever holds and stops after 600. A fever that never ends therefore
	/// returns 600, which falls outside the Rivay test's 280 to 302 range.
	/// </summary>
	static int FramesUntilTheFeverEnds(PlayerController player)
	{
		int frames = 0;
		for (; frames < 600 && player.onFever; frames++) Engine.Frame();
		return frames;
	}

	[Fact]
	public void JeansPartnerAndHanjisSpearPlayTheirFeverParts()
	{
		// Mode 0 with Jean. Before the fever, Conny's renderer is expected to be off.
		StartRun(0, "Jean", "GameMain");
		GameObject conny = GameObject.Find("Conny");
		Assert.False(conny.renderer.enabled);
		PlayerController jean = Fever();
		Assert.True(conny.renderer.enabled);
		Assert.True(conny.GetComponent<tk2dSpriteAnimator>().IsPlaying("specialAttack"));
		FramesUntilTheFeverEnds(jean);
		// Conny is checked 120 frames after the fever ends, not on the frame it ends.
		Engine.Frames(120);
		Assert.False(conny.renderer.enabled);

		// This second StartRun skips the Title scene, because a level is already loaded. It only
		// writes the prefs and loads GameMain again.
		StartRun(0, "Hanji", "GameMain");
		GameObject spin = GameObject.Find("spin"), yari = GameObject.Find("yari");
		PlayerController hanji = Fever();
		// Sixty frames into the fever, spin is shown in place of yari. The ended fever swaps them
		// back.
		Engine.Frames(60);
		Assert.True(spin.renderer.enabled);
		Assert.False(yari.renderer.enabled);
		FramesUntilTheFeverEnds(hanji);
		Assert.False(spin.renderer.enabled);
		Assert.True(yari.renderer.enabled);
	}

	[Fact]
	public void RivaysSwordFliesOnTheTameEventAndHisFeverIsFasterAndLonger()
	{
		StartRun(0, "Rivay", "GameMainRivay");
		PlayerController rivay = Player.GetComponent<PlayerController>();
		Assert.False(rivay.rivayStartFever.activeSelf);
		Fever();
		// By the time Fever returns, the flying sword has already moved to a positive local x.
		Assert.True(rivay.rivayStartFever.GetComponent<RivayStartFever>().flySword.transform.localPosition.x > 0);
		Engine.Frames(2);
		// An exact value, checked two frames after the fever starts.
		Assert.Equal(2200, Player.rigidbody.velocity.x);
		Assert.InRange(FramesUntilTheFeverEnds(rivay), 280, 302);

		// After the fever, a cut still leaves Rivay fast (above 2000) and without gravity.
		CutAGiant();
		Assert.True(Player.rigidbody.velocity.x > 2000);
		Assert.False(Player.rigidbody.useGravity);
	}
}

/// <summary>The Mikasa and Ani challenges.</summary>
public class MissionTests : RunTest
{
	/// <summary>
	/// Each command scores one kill, with Giant1(Clone) passed as the name of the giant that was
	/// cut.
	/// </summary>
	static void Kills(int count)
	{
		for (int i = 0; i < count; i++) Host.Run("send ScoreNum ApplyScore Giant1(Clone)");
	}

	[Fact]
	public void AHundredKillsInTheMikasaChallengeUnlockHerAndReturnToTheTitle()
	{
		Host.Start("Title");
		Play("frames 30", "send MainCamera SelectMikasaMission", "frames 40");
		Assert.Equal("GameMain", Application.loadedLevelName);
		Assert.Equal("Elen(Clone)", Player.name);
		// The state is checked before every kill, so it has to read "challenge" at every score
		// from the start up to 99. It must change only once the hundredth kill lands.
		while (Score < 100)
		{
			Assert.Equal("challenge", PlayerPrefs.GetString("mikasaMission"));
			Kills(1);
		}
		Assert.Equal("complete", PlayerPrefs.GetString("mikasaMission"));
		Engine.Frames(240);
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal("complete", PlayerPrefs.GetString("mikasaMission"));
	}

	[Fact]
	public void AHundredAndFiftyInTheAniChallengeGoToLevelupWhereSheUnlocks()
	{
		Host.Start("Title");
		Play("frames 30", "send MainCamera SelectAniMission", "frames 40");
		Assert.Equal("Jean(Clone)", Player.name);
		Kills(150);
		// Ani's state is read through Crypt.GetString, not PlayerPrefs. It reads "just_complete"
		// until the Levelup scene turns it into "complete".
		Assert.Equal("just_complete", Crypt.GetString("aniMission"));
		// The game needs 300 frames to move to Levelup, and then up to 600 more before the state
		// reads "complete".
		Engine.Frames(300);
		Assert.Equal("Levelup", Application.loadedLevelName);
		Engine.Frames(600);
		Assert.Equal("complete", Crypt.GetString("aniMission"));
	}

	[Fact]
	public void LeavingAChallengeUnfinishedPutsItBack()
	{
		Host.Start("Title");
		Play("frames 30", "send MainCamera SelectMikasaMission", "frames 40");
		Kills(10);
		// Going back to the Title after only 10 of the 100 kills sets Mikasa's state back to
		// "locked".
		Play("send MainCamera MoveSceneTitle", "frames 40");
		Assert.Equal("locked", PlayerPrefs.GetString("mikasaMission"));

		// Leaving the Ani challenge with no kills at all returns it to "can_challenge".
		Play("frames 30", "send MainCamera SelectAniMission", "frames 40");
		Play("send MainCamera MoveSceneTitle", "frames 40");
		Assert.Equal("can_challenge", Crypt.GetString("aniMission"));
	}
}

/// <summary>The smile and musou modes.</summary>
public class ModeTests : RunTest
{
	[Fact]
	public void SmileModeRunsCleanRivayAmongSmileGiantsAndEndsAtAHundred()
	{
		Host.Start("Title");
		Play("frames 30", "send MainCamera SelectSmileMode", "frames 40");
		Assert.Equal("GameMainSmile", Application.loadedLevelName);
		Assert.NotNull(Player.GetComponent<PlayerControllerSmile>());
		// The smile run starts behind the pause menu; its resume button starts it.
		Assert.Equal(0, Time.timeScale);
		Host.Run("send MainCamera ResumeGame");
		// Swings for up to 3000 frames, until at least five enemies exist.
		Swing(3000, () => GameObject.FindGameObjectsWithTag("Enemy").Length >= 5);
		GameObject[] giants = GameObject.FindGameObjectsWithTag("Enemy");
		Assert.True(giants.Length >= 5);
		Assert.All(giants, g => Assert.StartsWith("SmileGiant", g.name));

		// The fever climbs straight up, then its start effect holds the player and takes no hit.
		PlayerControllerSmile player = Player.GetComponent<PlayerControllerSmile>();
		for (int i = 0; i < 5; i++) Host.Run("send FeverStar CountStar");
		// The climb must finish within 45 frames.
		for (int i = 0; i < 45 && player.onStartFever; i++) Engine.Frame();
		Assert.False(player.onStartFever);
		Vector3 held = Player.transform.position;
		GiantAttacks();
		Assert.Equal(held, Player.transform.position);
		// The held player took no hit, so the smile run's life count is still 1.
		Assert.Equal(1, Lives);

		// A hundred kills of SmileGiant0(Clone) end the run, and 240 frames bring the game back to
		// the Title.
		for (int i = 0; i < 100; i++) Host.Run("send ScoreNum ApplyScore SmileGiant0(Clone)");
		Engine.Frames(240);
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void MusouModeSpawnsGroupsOfFiveWithoutOverlap()
	{
		Host.Start("Title");
		Play("frames 30", "send MainCamera SelectMusouRivayMode", "frames 40");
		Assert.Equal("GameMainMusouRivay", Application.loadedLevelName);
		Assert.Equal("Rivay(Clone)", Player.name);
		Swing(3000, () => GameObject.FindGameObjectsWithTag("Enemy").Length >= 5);
		Engine.Frames(30);
		GameObject[] group = GameObject.FindGameObjectsWithTag("Enemy");
		// Thirty frames after five enemies first appear, exactly five exist, so no second group
		// has spawned.
		Assert.Equal(5, group.Length);
		// Each giant's x must be strictly greater than the previous one's, in the order
		// FindGameObjectsWithTag returns them. For example, positions 1200, 1500, 1800 pass, while
		// two giants at the same x fail.
		float last = float.MinValue;
		foreach (GameObject g in group)
		{
			Assert.True(g.transform.position.x > last);
			last = g.transform.position.x;
		}
		StageGeneraterMusouRivay next = GameObject.Find("Stage1MusouRivay(Clone)").GetComponent<StageGeneraterMusouRivay>();
		// An exact float comparison: the generator's lastGiantGroupPos.x must equal the x of the
		// last giant in the loop.
		Assert.Equal(last, next.lastGiantGroupPos.x);
	}
}
