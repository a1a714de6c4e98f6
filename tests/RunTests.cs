/*
 * Helpers for driving a run as a player would, plus the arcade-mode run tests. Player, Lives and
 * Score look the objects up again on every read, so they follow whichever scene is current.
 * StartRun writes the mode and character prefs before loading a scene. Swing alternates touches
 * with frames, and CutAGiant builds on Swing: it touches a giant's screen position and waits for
 * the score to change. GiantAttacks drops a giant next to the player.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Drives runs through the host's scenes with touches on the screen, as a player does.</summary>
public abstract class RunTest : GameTest
{
	/// <summary>
	/// These properties are looked up fresh on every read, never cached. After a level load they
	/// refer to the new scene's objects.
	/// </summary>
	protected static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
	protected static int Lives { get { return GameObject.Find("Life").GetComponent<PlayerLifeManager>().restLife; } }
	protected static int Score { get { return GameObject.Find("ScoreNum").GetComponent<ScoreManager>().score; } }

	protected static void StartRun(int mode, string character, string scene)
	{
		// The Title scene is only started when no level has been loaded yet, which means only on
		// the first run in the process.
		if (Application.loadedLevelName == string.Empty) Host.Start("Title");
		// The prefs are written before LoadLevel, and the new scene is built at the end of the
		// frame. The scene can therefore read this mode and character while it is being built.
		PlayerPrefs.SetInt("Mode", mode);
		PlayerPrefs.SetString("Char", character);
		Application.LoadLevel(scene);
		// Five frames let the scene build and spawn the player before the caller looks for it.
		Engine.Frames(5);
	}

	/// <summary>Swings on the walls, touching ahead every 20 frames, until done or out of frames.</summary>
	protected static void Swing(int frames, Func<bool> done)
	{
		// done() is checked before every iteration. Iterations 0, 20, 40 and so on send a touch at
		// screen (500, 800) instead of calling Engine.Frame here, so 3000 iterations send 150
		// touches.
		for (int i = 0; i < frames && !done(); i++)
			if (i % 20 == 0) Host.Run("touch 500 800");
			else Engine.Frame();
	}

	/// <summary>Swings until a giant is in view, fires a wire at it and lets the swing cut its weak point.</summary>
	protected static void CutAGiant()
	{
		int before = Score;
		GameObject giant = null;
		Swing(3000, () => (giant = InView()) != null);
		Vector3 cam = Camera.main.transform.position;
		// The screen point is the giant's world position minus the camera's, aimed 150 units above
		// the giant's origin. For example, a giant at (1400, 200) with the camera at (900, 0)
		// gives "touch 500 350".
		Host.Run("touch " + (giant.transform.position.x - cam.x) + " " + (giant.transform.position.y - cam.y + 150));
		// Waits up to 300 frames for the score to change. CutAGiant does not check the score
		// itself; callers assert it.
		for (int i = 0; i < 300 && Score == before; i++) Engine.Frame();
	}

	static GameObject InView()
	{
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			float x = g.transform.position.x - Camera.main.transform.position.x;
			// The giant counts as in view when its x offset from the camera is strictly between
			// 300 and 640 and its weak point's collider is still enabled. An offset of 640 is just
			// past the right edge of a 640-wide screen.
			if (x > 300 && x < 640 && g.GetComponent<GiantMove>().weakPoint.collider.enabled) return g;
		}
		return null;
	}

	/// <summary>A giant steps in right where the player is: its attack overlaps the player.</summary>
	protected static void GiantAttacks()
	{
		// The giant is placed 60 units ahead of the player on x, and three frames are left for the
		// overlap to be sent.
		UnityEngine.Object.Instantiate(Resources.Load("Giant1"), Player.transform.position + new Vector3(60, 0, 0), Quaternion.identity);
		Engine.Frames(3);
	}
}

/// <summary>A run in the arcade modes.</summary>
public class RunTests : RunTest
{
	[Fact]
	public void APlayerSpawnsSwingsScoresAndLosesALife()
	{
		// An unknown character name makes the game fall back to Elen, and the Char pref is
		// rewritten to "Elen".
		StartRun(0, "Nobody", "GameMain");
		Assert.Equal("Elen(Clone)", Player.name);
		Assert.Equal("Elen", PlayerPrefs.GetString("Char"));

		float y = Player.transform.position.y;
		Host.Run("touch 500 800");
		Engine.Frames(40);
		Assert.True(Player.GetComponent<PlayerController>().onMove);
		// One touch and 40 frames must lift the player more than 100 units.
		Assert.True(Player.transform.position.y > y + 100);

		CutAGiant();
		Assert.Equal(1, Score);
		Assert.Equal("1", Host.Text("ScoreNum"));
		Assert.NotNull(GameObject.Find("Stage1(Clone)"));

		GiantAttacks();
		// One attack takes the player from five lives to four.
		Assert.Equal(4, Lives);

		// Escape pauses the game, setting timeScale to 0, and ResumeGame sets it back to 1.
		Host.Run("key Escape");
		Assert.Equal(0, Time.timeScale);
		Host.Run("send MainCamera ResumeGame");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Giant2CountsThreeInTheHarderModes()
	{
		StartRun(0, "Elen", "GameMain");
		Host.Run("send ScoreNum ApplyScore Giant2(Clone)");
		Assert.Equal(1, Score);

		// In mode 2, a Giant2 kill scores 3 and a Giant1 kill scores 1, which gives the asserted
		// 4. In mode 0, a Giant2 kill counts only 1.
		StartRun(2, "Elen", "GameMain");
		Host.Run("send ScoreNum ApplyScore Giant2(Clone)");
		Host.Run("send ScoreNum ApplyScore Giant1(Clone)");
		Assert.Equal(4, Score);
	}

	[Fact]
	public void FiveStarsStartAFeverWhoseKillsCountUntilItsCountOrTimeRunsOut()
	{
		StartRun(0, "Elen", "GameMain");
		// FeverGiantCount is lowered to 2 so that the fever ends by count, not by time.
		GameObject.Find("ScoreNum").GetComponent<ScoreManager>().FeverGiantCount = 2;
		for (int i = 0; i < 5; i++) Host.Run("send FeverStar CountStar");
		PlayerController player = Player.GetComponent<PlayerController>();
		Engine.Frames(60);
		Assert.True(player.onFever);
		// Sixty frames into the fever, 25 giants are on screen. They are all gone two frames after
		// it ends.
		Assert.Equal(25, GameObject.FindGameObjectsWithTag("Enemy").Length);

		for (int i = 0; i < 200 && player.onFever; i++) Engine.Frame();
		Assert.False(player.onFever);
		Assert.Equal(3, Score);
		Engine.Frames(2);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));

		// With a count of 24, this fever has to end on time: it must stop within 60 + 179 frames
		// of the stars.
		GameObject.Find("ScoreNum").GetComponent<ScoreManager>().FeverGiantCount = 24;
		for (int i = 0; i < 5; i++) Host.Run("send FeverStar CountStar");
		Engine.Frames(60);
		Assert.True(player.onFever);
		for (int i = 0; i < 179; i++) Engine.Frame();
		Assert.False(player.onFever);
		Assert.InRange(Score, 6, 27);
	}

	[Fact]
	public void AFeverStartedInAFallClimbsToItsHeightAndEnds()
	{
		StartRun(0, "Mikasa", "GameMain");
		PlayerController player = Player.GetComponent<PlayerController>();
		Engine.Frames(60);
		// Sixty frames after the start, the player is falling at more than 100 per second.
		Assert.True(Player.rigidbody.velocity.y < -100);
		for (int i = 0; i < 5; i++) Host.Run("send FeverStar CountStar");
		// From the ground to the fever height at 550 a second.
		for (int i = 0; i < 45 && player.onStartFever; i++) Engine.Frame();
		Assert.False(player.onStartFever);
		// The start effect holds the player where the climb ended, and takes no hit.
		Vector3 held = Player.transform.position;
		GiantAttacks();
		Assert.True(player.onStartFeverEffect);
		Assert.Equal(held, Player.transform.position);
		// Five lives means the attack did not count as a hit.
		Assert.Equal(5, Lives);
		for (int i = 0; i < 600 && !player.onFever; i++) Engine.Frame();
		Assert.True(player.onFever);
		for (int i = 0; i < 600 && player.onFever; i++) Engine.Frame();
		Assert.False(player.onFever);
		Assert.False(player.onStartFever);
	}

	[Fact]
	public void AHitWhileAWireFliesEndsInTheFall()
	{
		StartRun(0, "Elen", "GameMain");
		PlayerController player = Player.GetComponent<PlayerController>();
		Host.Run("touch 500 800");
		Engine.Frames(40);
		Host.Run("touch 500 800");
		// The hook's world point is the touch position plus the camera's position. The wait loop
		// below compares it on the z = 0 plane and stops once the wire is within 100 units, or
		// after 60 frames.
		Vector3 hook = Camera.main.ScreenToWorldPoint(new Vector2(500, 800));
		Transform wire = GameObject.Find("WireSec").transform;
		// The giant's attack lands on the frame the second hook takes hold.
		for (int i = 0; i < 60 && Vector3.Distance(wire.position, new Vector3(hook.x, hook.y, 0)) > 100; i++) Engine.Frame();
		GiantAttacks();
		Assert.Equal(4, Lives);
		for (int i = 0; i < 600 && player.onDamage; i++) Engine.Frame();
		Assert.False(player.onDamage);
		Assert.False(player.onMove);
	}

	[Fact]
	public void ALifePickUpGivesALifeBackButNotAboveFive()
	{
		StartRun(0, "Elen", "GameMain");
		GiantAttacks();
		Assert.Equal(4, Lives);
		GameObject imo = GameObject.Find("Imo");
		// Swings for up to 5000 frames, until the Imo pickup is visible.
		Swing(5000, () => imo.renderer.enabled);
		// Touching the pickup at screen (560, 600) gives back the lost life and hides it.
		Host.Run("touch 560 600");
		Assert.Equal(5, Lives);
		Assert.False(imo.renderer.enabled);
		// A further LifeGain at five lives leaves the count at five.
		Host.Run("send Life LifeGain");
		Assert.Equal(5, Lives);
	}

	[Fact]
	public void TheLastLifeEndsTheRunSavesTheBestAndGoesToTheResult()
	{
		// In mode 2, one attack is enough to end the run. Within 60 frames the score of 1 is saved
		// as myScoreEX and gameScore, and the Result scene is loaded.
		StartRun(2, "Elen", "GameMain");
		Host.Run("send ScoreNum ApplyScore Giant1(Clone)");
		GiantAttacks();
		Engine.Frames(60);
		Assert.Equal("Result", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("myScoreEX"));
		Assert.Equal(1, PlayerPrefs.GetInt("gameScore"));

		StartRun(3, "Elen", "GameMain");
		Host.Run("send ScoreNum ApplyScore Giant1(Clone)");
		Host.Run("send ScoreNum ApplyScore Giant1(Clone)");
		// In mode 3, three attacks 70 frames apart end the run. The best score of 2 is read
		// through Crypt, and the game moves to Levelup 120 frames later.
		for (int i = 0; i < 3; i++)
		{
			GiantAttacks();
			Engine.Frames(70);
		}
		Assert.Equal(2, Crypt.GetInt("myScoreLVUP"));
		Engine.Frames(120);
		Assert.Equal("Levelup", Application.loadedLevelName);
	}
}
