/*
 * Shared test fixture and save-data tests. A static constructor starts a local HTTP server process
 * once per run and routes the game's requests to it through http_proxy. Each test's constructor
 * empties the scenes, the engine and PlayerPrefs, so every test starts from a blank save.
 * CryptTests check that Crypt values outlive an engine reset and sit apart from plain PlayerPrefs.
 * PlayerDataCreatTests check first-launch defaults and that a later launch keeps the save.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty engine and an empty save file. The stand-in server is started once,
/// on a free port of 127.0.0.1, and http_proxy points the game at it before any request is made.
/// </summary>
public abstract class GameTest
{
	protected static readonly string Proxy;

	static GameTest()
	{
		// Binding to port 0 makes the system pick a free loopback port; the listener is stopped at
		// once so the server process can bind that same number.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Process server = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Server.exe") + " " + port) { UseShellExecute = false, RedirectStandardOutput = true });
		AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
		// An empty handler with BeginOutputReadLine keeps draining the redirected stdout, so the
		// server cannot stall on a full pipe.
		server.OutputDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		Proxy = "http://127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("http_proxy", Proxy);
		// Tries up to 100 times, 100 ms apart (about ten seconds), until the server accepts a
		// connection; if it never does, the loop just ends and the first request fails instead.
		for (int i = 0; i < 100; i++)
		{
			try { new TcpClient("127.0.0.1", port).Close(); break; }
			catch (SocketException) { System.Threading.Thread.Sleep(100); }
		}
	}

	/// <summary>What the stand-in server stored for this player from a report path.</summary>
	protected static string Stored(string url)
	{
		// The myHash query makes the server answer with what it kept for the current player.
		using (WebClient web = new WebClient()) return web.DownloadString(url + "?myHash=" + PlayerPrefs.GetString("myHash"));
	}

	/// <summary>Runs the host's commands and returns what the game printed meanwhile.</summary>
	protected static string Play(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Console.Out is process-wide, which is one reason parallel tests are off; the finally
		// restores it even when a command throws.
		Console.SetOut(log);
		try { foreach (string command in commands) Host.Run(command); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>
	/// xUnit builds a new instance per test, so this reset runs before every test.
	/// </summary>
	protected GameTest()
	{
		Scenes.Setup();
		// The prefs file name carries the process id, so separate test runs never share a save
		// file.
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".txt"));
		Engine.Reset();
		PlayerPrefs.DeleteAll();
	}
}

public class CryptTests : GameTest
{
	[Fact]
	public void ValuesSetThroughCryptReadBackAfterARestartAndAreStoredEncrypted()
	{
		Crypt.SetString("myRank", "班長");
		Crypt.SetInt("c1total", 250);
		// Engine.Reset acts as a restart; PlayerPrefs survive it, so the reads below come from
		// storage.
		Engine.Reset();

		Assert.Equal("班長", Crypt.GetString("myRank"));
		Assert.Equal(250, Crypt.GetInt("c1total", 0));
		// The value lives under the encrypted form of the key and is not the plain number; GetRaw
		// returns that same stored text.
		string stored = PlayerPrefs.GetString(Crypt.Encrypt("c1total"));
		Assert.NotEqual("250", stored);
		Assert.Equal(stored, Crypt.GetRaw("c1total"));
		Assert.False(PlayerPrefs.HasKey("c1total"));
	}

	[Fact]
	public void MissingKeysGiveTheDefaultAndThePlainStoreIsSeparate()
	{
		// A plain key of the same name must stay invisible to Crypt.HasKey and Crypt.GetString.
		PlayerPrefs.SetString("mikasaMission", "complete");

		Assert.False(Crypt.HasKey("mikasaMission"));
		Assert.Equal("locked", Crypt.GetString("mikasaMission", "locked"));
		Assert.Equal(7, Crypt.GetInt("StoryLife", 7));
		Assert.Equal(string.Empty, Crypt.GetRaw("StoryLife"));
	}
}

public class PlayerDataCreatTests : GameTest
{
	static void Launch()
	{
		// Adding the component to a new GameObject is how these tests launch the save setup.
		new GameObject("PlayerData").AddComponent<PlayerDataCreat>();
	}

	[Fact]
	public void AFreshSaveIsSetUp()
	{
		Launch();

		Assert.Equal("326", PlayerPrefs.GetString("version"));
		// myHash must be exactly sixteen digits.
		Assert.Matches("^[0-9]{16}$", PlayerPrefs.GetString("myHash"));
		Assert.Equal("locked", PlayerPrefs.GetString("mikasaMission"));
		foreach (string mission in new[] { "jeanMission", "aniMission", "rivayMission", "hanjiMission" })
			Assert.Equal("locked", Crypt.GetString(mission));
		Assert.Equal("訓練兵", Crypt.GetString("myRank"));
		Assert.Equal(0, Crypt.GetInt("c6total"));
		Assert.Equal(34, Crypt.GetInt("hightStoryEasy"));
		Assert.Equal(0, Crypt.GetInt("hightStory"));
	}

	[Fact]
	public void AnExistingSaveIsKept()
	{
		Launch();
		string hash = PlayerPrefs.GetString("myHash");
		PlayerPrefs.SetInt("myScore", 42);
		Crypt.SetString("jeanMission", "complete");
		Crypt.SetString("myRank", "兵士");
		Crypt.SetInt("c1total", 900);
		Crypt.SetInt("hightStoryEasy", 40);
		Engine.Reset();

		// The second launch finds the save already set up and must leave myHash and every value as
		// they were.
		Launch();

		Assert.Equal(hash, PlayerPrefs.GetString("myHash"));
		Assert.Equal(42, PlayerPrefs.GetInt("myScore"));
		Assert.Equal("complete", Crypt.GetString("jeanMission"));
		Assert.Equal("兵士", Crypt.GetString("myRank"));
		Assert.Equal(900, Crypt.GetInt("c1total"));
		Assert.Equal(40, Crypt.GetInt("hightStoryEasy"));
	}
}
