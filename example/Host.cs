// The host: plays the engine's part. It builds the scene that is loaded (Scenes.cs), runs frames and
// reads commands from standard input, one a line:
//   frames N | touch X Y | key Escape | send OBJECT MESSAGE [ARG] | type TEXT | pause | text OBJECT | pref KEY
// OBJECT#N names the Nth active object of that name, for copies of one prefab.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Host
{
	public static int Main(string[] args)
	{
		Scenes.Setup();
		Start(args.Length > 0 ? args[0] : "Title");
		string line;
		while ((line = Console.ReadLine()) != null) Run(line);
		return 0;
	}

	public static void Start(string scene)
	{
		Debug.Log("Scene: " + scene);
		Engine.LoadScene(scene);
	}

	/// <summary>Carries out one command line.</summary>
	public static void Run(string line)
	{
		string[] word = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0) return;
		switch (word[0])
		{
			case "frames":
				Engine.Frames(int.Parse(word[1]));
				break;
			case "touch":
				Engine.Touch(float.Parse(word[1]), float.Parse(word[2]));
				Engine.Frame();
				break;
			case "key":
				Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), word[1]));
				Engine.Frame();
				break;
			case "type":
				Engine.Type(line.Trim().Substring(5));
				Engine.Frame();
				break;
			case "pause":
				Engine.Pause();
				break;
			case "send":
				GameObject target = Find(word[1]);
				if (target == null) { Debug.Log("no object " + word[1]); break; }
				int number;
				if (word.Length < 4) target.SendMessage(word[2]);
				else if (int.TryParse(word[3], out number)) target.SendMessage(word[2], number);
				else target.SendMessage(word[2], word[3]);
				Engine.Frame();
				break;
			case "text":
				Debug.Log(word[1] + ": " + Text(word[1]));
				break;
			case "pref":
				Debug.Log(word[1] + " = " + Pref(word[1]));
				break;
			default:
				Debug.Log("unknown command: " + line);
				break;
		}
	}

	/// <summary>The object of that name, or with OBJECT#N the Nth active one of that name.</summary>
	static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#'), n;
		if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) return GameObject.Find(name);
		List<GameObject> all = Engine.Scene.FindAll(go => go.name == name.Substring(0, hash) && go.activeInHierarchy);
		return n >= 1 && n <= all.Count ? all[n - 1] : null;
	}

	/// <summary>What a player sees on the object: nothing while its renderer is off, else its text, else its sprite's name.</summary>
	public static string Text(string name)
	{
		GameObject go = Find(name);
		if (go == null) return "(none)";
		if (go.renderer != null && !go.renderer.enabled) return "(hidden)";
		if (go.GetComponent<tk2dTextMesh>() != null && go.GetComponent<tk2dTextMesh>().text != string.Empty) return go.GetComponent<tk2dTextMesh>().text;
		if (go.GetComponent<TextMesh>() != null) return go.GetComponent<TextMesh>().text;
		if (go.GetComponent<tk2dSprite>() != null && go.GetComponent<tk2dSprite>().spriteName != string.Empty) return go.GetComponent<tk2dSprite>().spriteName;
		return go.renderer != null ? "(shown)" : "(hidden)";
	}

	/// <summary>A saved value, read through Crypt where the game keeps it so.</summary>
	public static string Pref(string key)
	{
		if (Crypt.HasKey(key)) return Crypt.GetString(key);
		if (!PlayerPrefs.HasKey(key)) return "(none)";
		string s = PlayerPrefs.GetString(key, null);
		return s ?? PlayerPrefs.GetInt(key).ToString();
	}
}
