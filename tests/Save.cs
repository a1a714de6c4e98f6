using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty engine and an empty save file.</summary>
public abstract class GameTest
{
	protected GameTest()
	{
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
		Engine.Reset();

		Assert.Equal("班長", Crypt.GetString("myRank"));
		Assert.Equal(250, Crypt.GetInt("c1total", 0));
		string stored = PlayerPrefs.GetString(Crypt.Encrypt("c1total"));
		Assert.NotEqual("250", stored);
		Assert.Equal(stored, Crypt.GetRaw("c1total"));
		Assert.False(PlayerPrefs.HasKey("c1total"));
	}

	[Fact]
	public void MissingKeysGiveTheDefaultAndThePlainStoreIsSeparate()
	{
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
		new GameObject("PlayerData").AddComponent<PlayerDataCreat>();
	}

	[Fact]
	public void AFreshSaveIsSetUp()
	{
		Launch();

		Assert.Equal("326", PlayerPrefs.GetString("version"));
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

		Launch();

		Assert.Equal(hash, PlayerPrefs.GetString("myHash"));
		Assert.Equal(42, PlayerPrefs.GetInt("myScore"));
		Assert.Equal("complete", Crypt.GetString("jeanMission"));
		Assert.Equal("兵士", Crypt.GetString("myRank"));
		Assert.Equal(900, Crypt.GetInt("c1total"));
		Assert.Equal(40, Crypt.GetInt("hightStoryEasy"));
	}
}
