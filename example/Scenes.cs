// The host's scenes: for each scene name the game loads, only the objects that the scripts look up
// by name or tag or that carry the scene's scripts, with the links the scripts need, and the
// prefabs the scripts instantiate or load that carry scripts. Every other empty reference field is
// filled with a blank placeholder (Engine.Placeholder); an empty array field gets ten.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Everything here is static and shared between builds. Each Build clears the root list and makes a
/// new main camera before it adds the scene's objects.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Holds the objects made with no parent since the last Build. Build's last step fills each of
	/// them and its children. Prefab takes an object out of this list so that it is filled as a
	/// prefab instead.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// The current build's main camera. Most scene scripts are added to it rather than to objects
	/// of their own.
	/// </summary>
	static GameObject cam;

	/// <summary>What the engine's project settings and the host add: scene builder, placeholders, gravity.</summary>
	public static void Setup()
	{
		// Setup must run before any scene loads, since it hands Build to the engine. Gravity
		// points down the y axis at 400 units per second squared.
		Engine.SceneBuilder = Build;
		// The callback adds tk2d text, sprite, animator and button components to the object it is
		// given.
		Engine.PlaceholderMade = go =>
		{
			go.AddComponent<tk2dTextMesh>();
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dSpriteAnimator>();
			go.AddComponent<tk2dButton>();
		};
		Physics.gravity = new Vector3(0, -400, 0);
	}

	/// <summary>
	/// Builds one scene. The shared camera comes first, then the scene's own objects in the switch,
	/// and only then the blank fill. This order keeps every link the scene builders set, and only
	/// fields still null or empty get placeholders.
	/// </summary>
	public static void Build(string scene)
	{
		roots.Clear();
		// The camera carries Camera, tk2dCamera, AudioSource and SceneManager components, is
		// tagged MainCamera and is moved to z -100.
		cam = Make("MainCamera", null, Vector3.zero, typeof(Camera), typeof(tk2dCamera), typeof(AudioSource), typeof(SceneManager));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -100);
		switch (scene)
		{
			case "Title": Title(); break;
			case "ModeSelect":
				// The ModeButtonManager's Election field gets inactive placeholders under the
				// camera, or ten of them if it is an array.
				Hidden(Add<ModeButtonManager>(cam), true, "Election");
				Hidden(Make("StoryModeSelect", null, Vector3.zero, typeof(StoryModeSelect)).GetComponent<StoryModeSelect>(), true, "window");
				break;
			case "CharacterSelect":
				// Here inactive is false, so the objects of all ten fields stay active with
				// renderer and collider off.
				Hidden(Add<CharSelectButtons>(cam), false, "mikasa", "mikasaButton", "jean", "jeanButton", "ani", "aniButton", "rivay", "rivayButton", "hanji", "hanjiButton");
				Confirm confirm = Make("Confirm", null, Vector3.zero, typeof(Confirm)).GetComponent<Confirm>();
				// The confirm window's maincam is linked to the camera before its window
				// placeholder is made.
				confirm.maincam = cam;
				Hidden(confirm, true, "window");
				break;
			case "Tutorial": Add<TutorialPage>(cam); break;
			case "GameMain":
			// GameMain and GameMainRivay share one build: GameManager with StageGenerater and the
			// two stage prefabs.
			case "GameMainRivay": Run<GameManager, StageGenerater>("Stage1", "Stage1Sunset"); break;
			case "GameMainSmile": Run<GameManager, StageGeneraterSmile>("Stage1Smile"); break;
			case "GameMainMusouRivay": Run<GameManager, StageGeneraterMusouRivay>("Stage1MusouRivay"); break;
			case "GameMainStory": Story(); break;
			case "StorySelect": StorySelect(); break;
			case "Result": Result(); break;
			case "Levelup": Levelup(); break;
			case "Ranking":
				Add<RankingMemberCheck>(cam);
				Add<RankingGetScore>(cam);
				Make("ModeButton", null, Vector3.zero, typeof(tk2dSprite), typeof(tk2dButton), typeof(RankingModeChange));
				break;
			case "Regist": Add<RankingMemberRegist>(cam); break;
			// ScreenTransition has nothing but the camera.
			case "ScreenTransition": break;
			// An unknown name is only logged. The camera is still built and filled.
			default: Debug.Log("Host: no scene " + scene); break;
		}
		// A copy of the list is walked, so a change to roots during the fill cannot break the
		// loop. Passing false leaves each blank unparented.
		foreach (GameObject root in roots.ToArray()) Fill(root, false);
	}

	/// <summary>
	/// Every title script goes on the camera. The three windows share one position, and the
	/// notification links back to the camera as its titleManager.
	/// </summary>
	static void Title()
	{
		Add<PlayerDataCreat>(cam);
		Add<LoadXml>(cam);
		Add<RankingMemberCheck>(cam);
		TitleManager title = Add<TitleManager>(cam);
		title.notification = Make("Notification", null, new Vector3(-640, 940, -8), typeof(Notification)).GetComponent<Notification>();
		title.notification.titleManager = cam;
		title.bonus = Make("Bonus", null, new Vector3(-640, 940, -8), typeof(Bonus)).GetComponent<Bonus>();
		title.actad = Make("ActAd", null, new Vector3(-640, 940, -8), typeof(ActAd)).GetComponent<ActAd>();
		title.nendicon = Make("AdNendIcon", null, Vector3.zero, typeof(NendAdIcon));
		title.nendiconUp = Make("AdNendIconUp", null, Vector3.zero, typeof(NendAdIcon));
		title.nendiconweb = Make("AdNendIconWeb", null, Vector3.zero, typeof(WebViewObject));
		Make("WebViewObjectTop", null, Vector3.zero, typeof(WebViewObject));
		Make("NendAdMiddleBanner", null, Vector3.zero, typeof(NendAdIcon));
	}

	// ---- runs ----

	static TManager Run<TManager, TGenerater>(params string[] stages) where TManager : MonoBehaviour where TGenerater : MonoBehaviour
	{
		// Shared by the endless and story runs. TManager needs public fields named scoreMng and
		// one for each of the seven characters, all set by reflection. If one is missing, GetField
		// returns null and SetValue throws.
		TManager manager = Add<TManager>(cam);
		Add<SmoothFollowCamera>(cam);
		Characters(manager);
		// A child of the camera, 1000 units to its left, so it moves with the camera.
		Make("StageDestroy", cam, new Vector3(-1000, 0, 100));
		Blank("Caution", null);
		// The UI camera sits far below the play area at y -10000. The star and life pickups below
		// are placed 800 and 600 units above it, and use it as their viewCamera.
		GameObject ui = Make("UICamera", null, new Vector3(0, -10000, -10), typeof(Camera));
		GameObject star = Make("FeverStar", null, Vector3.zero, typeof(FeverStar));
		Hidden(star.GetComponent<FeverStar>(), false, "star");
		ScoreManager score = Make("ScoreNum", null, Vector3.zero, typeof(tk2dTextMesh), typeof(ScoreManager)).GetComponent<ScoreManager>();
		score.star = star;
		score.MainCamera = cam;
		// Set by reflection, as TManager is only known to be a MonoBehaviour. Story later reads
		// this field back to find the score text.
		typeof(TManager).GetField("scoreMng").SetValue(manager, score.gameObject);
		Make("Life", null, Vector3.zero, typeof(PlayerLifeManager));
		Blank("FeverButton", null);
		Make("WireFst", null, Vector3.zero, typeof(LineRenderer), typeof(Wire));
		Make("WireSec", null, Vector3.zero, typeof(LineRenderer), typeof(Wire));
		Make("DamageEffect", null, Vector3.zero, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(Renderer), typeof(EffectsPlayer));
		// Box returns the object it was given, so the pickup's scripts can be reached at once.
		GameObject pick = Box(Make("Star", null, new Vector3(560, -9200, 0), typeof(Renderer), typeof(GetStar)), new Vector3(80, 80, 10), true);
		pick.GetComponent<GetStar>().viewCamera = ui.camera;
		pick.GetComponent<GetStar>().starMng = star;
		Box(Make("Imo", null, new Vector3(560, -9400, 0), typeof(Renderer), typeof(LifeGain)), new Vector3(80, 80, 10), true).GetComponent<LifeGain>().viewCamera = ui.camera;
		// Three ground and wall pairs. With i = 1, 2 and 3 the centres fall at x 600, 1800 and
		// 3000; at a width of 1200 they cover x 0 to 3600, the length of one stage segment.
		for (int i = 1; i <= 3; i++)
		{
			GameObject ground = Box(Make("Ground" + i, null, new Vector3(1200 * i - 600, 50, 0), typeof(MoveGround)), new Vector3(1200, 100, 100), false);
			ground.tag = "Ground";
			GameObject wall = Box(Make("Wall" + i, null, new Vector3(1200 * i - 600, 900, 0), typeof(MoveGround)), new Vector3(1200, 400, 100), false);
			wall.tag = "Wall";
			// Ground and wall both take the camera as their player.
			ground.GetComponent<MoveGround>().player = wall.GetComponent<MoveGround>().player = cam;
		}
		// BackGround pieces lie along x at -320, 320 and 960. Chain pieces lie along y at 1120,
		// 480 and -160.
		Background<MoveBackGround>("BackGround", Vector3.left * 640);
		Background<MoveRightUpChain>("Chain", Vector3.up * 640);
		// Every stage becomes a registered prefab: it is taken out of roots and filled with blanks
		// parented under it.
		foreach (string stage in stages) Prefab(Stage<TGenerater>(stage), true);
		// The story manager spawns its own stage.
		if (typeof(TManager) == typeof(GameManager)) Stage<TGenerater>(stages[0]);
		// The same twelve giant prefabs are made for every run.
		Giants();
		return manager;
	}

	// The player's scripts find their object by tag at Start; MoveGround is handed it here.
	static void Characters(MonoBehaviour manager)
	{
		Type t = manager.GetType();
		// Each character becomes a prefab through Engine.MakePrefab and is stored in the manager
		// field of the same name, so both managers must declare all seven.
		foreach (string name in new[] { "elen", "mikasa", "jean", "ani", "cleanRivay", "rivay", "hanji" })
			t.GetField(name).SetValue(manager, Prefab(Character(name), false));
	}

	/// <summary>
	/// Builds one player: a tagged body, two attack colliders, effect objects and extra parts for
	/// three characters. The controller is added last and linked to every part whose key matches
	/// one of its public fields.
	/// </summary>
	static GameObject Character(string name)
	{
		// cleanRivay takes the Smile hit and controller scripts. rivay takes its own hit script
		// and a fever starter. Every other name takes the plain ones.
		bool smile = name == "cleanRivay", rivay = name == "rivay";
		// The object name capitalises the first letter, so cleanRivay gives CleanRivay.
		GameObject p = Box(Make(char.ToUpper(name[0]) + name.Substring(1), null, new Vector3(100, 160, 0), typeof(Rigidbody), typeof(Renderer), typeof(AudioSource), typeof(tk2dSpriteAnimator)), new Vector3(60, 100, 40), false);
		p.tag = "Player";
		// Attack has 16 frames, with events at frames 1, 12 and 15, all with empty info. tame has
		// 10 frames and one event at frame 5.
		p.GetComponent<tk2dSpriteAnimator>().Library.clips = new[]
		{
			Clip("Attack", 30, tk2dSpriteAnimationClip.WrapMode.Once, 16, 1, "", 12, "", 15, ""),
			Clip("tame", 30, tk2dSpriteAnimationClip.WrapMode.Once, 10, 5, "RivayFlySordStart"),
		};
		Type hit = smile ? typeof(HitAttackSmile) : rivay ? typeof(HitAttackRivay) : typeof(HitAttack);
		GameObject attack = Box(Make("AttackCollider", p, new Vector3(40, 0, 0), hit), new Vector3(120, 120, 40), true);
		GameObject special = Box(Make("SpecialAttackCollider", p, new Vector3(100, 0, 0), hit), new Vector3(300, 600, 40), true);
		// Both attack colliders start disabled.
		attack.collider.enabled = special.collider.enabled = false;
		foreach (GameObject c in new[] { attack, special })
		{
			// The hit script's parent field is optional: it is set to the player only when the
			// type declares it.
			FieldInfo parent = hit.GetField("parent");
			if (parent != null) parent.SetValue(c.GetComponent(hit), p);
		}
		// Keys are matched to the controller's field names, not to object names. This is why the
		// FeverCamera object is stored under FeaverCamera.
		Dictionary<string, GameObject> parts = new Dictionary<string, GameObject>();
		foreach (string effect in new[] { "dashEffect", "wireEffect", "feverDashEffect", "feverAttackEffect", "specialAttack" })
			parts[effect] = Effect(effect, p, typeof(EffectsPlayer));
		parts["feverEffect"] = Effect("feverEffect", p, typeof(FeverEffect), Clip("change", 30, tk2dSpriteAnimationClip.WrapMode.Once, 10, 9, "FeverChangeEffectStop"));
		parts["endFeverEffect"] = Effect("endFeverEffect", p, typeof(FeverEffect), Clip("endChange", 30, tk2dSpriteAnimationClip.WrapMode.Once, 6, 4, ""));
		parts["feverEffect"].GetComponent<FeverEffect>().player = p;
		parts["endFeverEffect"].GetComponent<FeverEffect>().player = p;
		parts["FeaverCamera"] = Make("FeverCamera", p, Vector3.zero, typeof(Camera), typeof(tk2dCamera));
		// The player's second camera starts switched off.
		parts["FeaverCamera"].camera.enabled = false;
		parts["attackCollider"] = attack;
		parts["specialAttackCollider"] = special;
		if (name == "jean")
		{
			parts["Conny"] = Make("Conny", p, new Vector3(-80, 40, 0), typeof(Renderer), typeof(tk2dSpriteAnimator), typeof(PlayerConnyController));
			parts["Conny"].GetComponent<PlayerConnyController>().wire = Make("ConnyWire", parts["Conny"], Vector3.zero, typeof(LineRenderer));
			// Conny and its wire start with their renderers off.
			parts["Conny"].renderer.enabled = parts["Conny"].GetComponent<PlayerConnyController>().wire.renderer.enabled = false;
		}
		if (name == "hanji")
		{
			parts["HanjiParts"] = Make("HanjiParts", p, Vector3.zero, typeof(PlayerHanjiPartsController));
			Hidden(parts["HanjiParts"].GetComponent<PlayerHanjiPartsController>(), false, "yari", "spin", "sakebi");
		}
		if (rivay)
		{
			parts["rivayStartFever"] = Make("RivayStartFever", p, Vector3.zero, typeof(RivayStartFever));
			// The fever starter starts inactive.
			parts["rivayStartFever"].SetActive(false);
		}
		// Added only after every part exists, so the loop below can link them all.
		MonoBehaviour controller = (MonoBehaviour)p.AddComponent(smile ? typeof(PlayerControllerSmile) : typeof(PlayerController));
		foreach (KeyValuePair<string, GameObject> part in parts)
		{
			FieldInfo f = controller.GetType().GetField(part.Key);
			// A key with no matching public field is skipped without error.
			if (f != null) f.SetValue(controller, part.Value);
		}
		return p;
	}

	/// <summary>
	/// Makes an effect object whose animator library holds exactly the given clips. The first clip
	/// becomes the default; with no clips the library is empty and no default is set.
	/// </summary>
	static GameObject Effect(string name, GameObject parent, Type script, params tk2dSpriteAnimationClip[] clips)
	{
		GameObject e = Make(name, parent, Vector3.zero, typeof(Renderer), typeof(AudioSource), typeof(tk2dSpriteAnimator), script);
		e.GetComponent<tk2dSpriteAnimator>().Library.clips = clips;
		if (clips.Length > 0) e.GetComponent<tk2dSpriteAnimator>().DefaultClip = clips[0];
		return e;
	}

	/// <summary>A clip of the given frames; each (frame, event) pair marks a frame that carries an event.</summary>
	public static tk2dSpriteAnimationClip Clip(string name, float fps, tk2dSpriteAnimationClip.WrapMode wrap, int count, params object[] events)
	{
		// events alternates a boxed int frame index and a string. Clip("tame", 30, Once, 10, 5,
		// "RivayFlySordStart") makes ten blank frames and marks frame 5 with that event. A frame
		// index not below count, or an odd number of entries, throws IndexOutOfRangeException; a
		// frame index that is not an int throws InvalidCastException.
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = name, fps = fps, wrapMode = wrap, frames = new tk2dSpriteAnimationFrame[count] };
		for (int i = 0; i < count; i++) clip.frames[i] = new tk2dSpriteAnimationFrame();
		for (int i = 0; i < events.Length; i += 2)
		{
			clip.frames[(int)events[i]].triggerEvent = true;
			clip.frames[(int)events[i]].eventInfo = (string)events[i + 1];
		}
		return clip;
	}

	// A segment 3600 wide: the next one is made when the player passes its generation point.
	static GameObject Stage<TGenerater>(string name) where TGenerater : MonoBehaviour
	{
		// The stage object sits at the origin. stageGenePoint at x 1800 is halfway along and
		// stageEnd at x 3600 is the far end; both fields must exist on TGenerater.
		GameObject stage = Make(name, null, Vector3.zero);
		stage.tag = "Stage";
		MonoBehaviour gen = (MonoBehaviour)stage.AddComponent(typeof(TGenerater));
		gen.GetType().GetField("stageGenePoint").SetValue(gen, Make("StageGenePoint", stage, new Vector3(1800, 0, 0)));
		gen.GetType().GetField("stageEnd").SetValue(gen, Make("StageEnd", stage, new Vector3(3600, 0, 0)));
		return stage;
	}

	// The plain giants and the mutant that follows the player's height; the stage generators load them by name.
	static void Giants()
	{
		// Only Giant3 gets MutantGiantMove on top of GiantMove. The others pass null, which Giant
		// skips.
		foreach (string name in new[] { "Giant0", "Giant1", "Giant2", "Giant3", "Giant4", "YoppiGiant", "SmileGiant0", "SmileGiant1", "SmileGiant2", "TrainGiant0", "TrainGiant1", "TrainGiant2" })
			Prefab(Giant(name, typeof(GiantMove), name == "Giant3" ? typeof(MutantGiantMove) : null), true);
	}

	/// <summary>
	/// Places a giant at (1800, 300) with a trigger body box of 200 by 500 and gravity off, plus
	/// weak point and EnemyAttack children. Each non-null script then gets those two children in
	/// its weakPoint and attackCollider fields, when it declares them.
	/// </summary>
	public static GameObject Giant(string name, params Type[] scripts)
	{
		GameObject g = Make(name, null, new Vector3(1800, 300, 0), typeof(Rigidbody), typeof(Renderer), typeof(AudioSource), typeof(tk2dSpriteAnimator));
		g.tag = "Enemy";
		g.rigidbody.useGravity = false;
		Box(g, new Vector3(200, 500, 40), true);
		GameObject weak = Box(Make("WeakPoint", g, new Vector3(-40, 200, 0)), new Vector3(80, 80, 40), true);
		GameObject attack = Box(Make("EnemyAttack", g, new Vector3(-60, 0, 0), typeof(EnemyAttack)), new Vector3(80, 300, 40), true);
		foreach (Type script in scripts)
		{
			if (script == null) continue;
			Component c = g.AddComponent(script);
			if (script.GetField("weakPoint") != null) script.GetField("weakPoint").SetValue(c, weak);
			if (script.GetField("attackCollider") != null) script.GetField("attackCollider").SetValue(c, attack);
		}
		return g;
	}

	// Three background pieces that scroll and leapfrog: the center one moves and drags its neighbours.
	static void Background<T>(string name, Vector3 step) where T : MonoBehaviour
	{
		// Neighbours wrap around: piece i's left is piece (i + 2) % 3 and its right is piece (i +
		// 1) % 3, so piece 0's left is piece 2. All five fields set below must be public on T.
		GameObject[] piece = new GameObject[3];
		// With step (-640, 0, 0), i = 0 gives (-640, 0, 0) + (320, 480, 50) = (-320, 480, 50); i =
		// 1 gives x 320 and i = 2 gives x 960, so the pieces sit one width of 640 apart.
		for (int i = 0; i < 3; i++) piece[i] = Make(name + i, null, step * (i - 1) * -1 + new Vector3(320, 480, 50), typeof(T));
		for (int i = 0; i < 3; i++)
		{
			T script = piece[i].GetComponent<T>();
			typeof(T).GetField("left").SetValue(script, piece[(i + 2) % 3]);
			typeof(T).GetField("right").SetValue(script, piece[(i + 1) % 3]);
			typeof(T).GetField("width").SetValue(script, 640f);
			typeof(T).GetField("speed").SetValue(script, 30f);
			typeof(T).GetField("center").SetValue(script, i == 1);
		}
	}

	static void Story()
	{
		// Run builds the six story stages as prefabs. Because the manager is GameManagerStory, it
		// makes no scene copy of the first stage.
		GameManagerStory manager = Run<GameManagerStory, StageGeneraterStory>("StageStoryTown", "StageStorySunset", "StageStoryWallSide", "StageStoryWallOutside", "StageStoryUtgardCastle", "StageStoryUtgardCastle2");
		GameObject jumper = Giant("Giant5", typeof(MutantGiant2Move));
		// Replaces the library Giant made before the giant becomes a prefab. walk has 30 frames,
		// with jump at frame 5 and canhit_start and canhit_end at frames 10 and 20.
		jumper.GetComponent<tk2dSpriteAnimator>().Library.clips = new[]
		{
			Clip("walk", 30, tk2dSpriteAnimationClip.WrapMode.Once, 30, 5, "jump", 10, "canhit_start", 20, "canhit_end"),
			Clip("down", 30, tk2dSpriteAnimationClip.WrapMode.Once, 4, 2, ""),
		};
		Prefab(jumper, true);
		Prefab(Giant("Giant6", typeof(MutantGiant3Move)), true);
		manager.StageName = Make("StageName", null, Vector3.zero, typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
		manager.playtimeobj = Make("PlayTime", null, Vector3.zero, typeof(PlayTime)).GetComponent<PlayTime>();
		manager.playtimeobj.manager = manager;
		// Reads the scoreMng that Run set by reflection, so this line must come after Run.
		manager.scoreNum = manager.scoreMng.GetComponent<tk2dTextMesh>();
		manager.fire_sparks = Make("FireSparks", null, Vector3.zero, typeof(FireSparks));
		manager.fire_sparks.SetActive(false);
		Hidden(manager, true, "StoryClearWindow", "StoryFailWindow");
		manager.ShingekiAd = Make("ShingekiAd", null, Vector3.zero, typeof(ShingekiAd));
		manager.ShingekiAd.SetActive(false);
		manager.adIconResult = Make("AdIconResult", null, Vector3.zero, typeof(NendAdIcon)).GetComponent<NendAdIcon>();
		manager.adFull = Make("AdFull", null, Vector3.zero, typeof(AdsImobile)).GetComponent<AdsImobile>();
		Hidden(Make("Gas", null, Vector3.zero, typeof(Gas)).GetComponent<Gas>(), true, "gasNolimit");
		// Finds by name the UICamera that Run made earlier.
		Box(Make("GasBomb", null, new Vector3(400, -9400, 0), typeof(Renderer), typeof(GasGain)), new Vector3(80, 80, 10), true).GetComponent<GasGain>().viewCamera = GameObject.Find("UICamera").camera;
	}

	static void StorySelect()
	{
		SceneManagerStory manager = Add<SceneManagerStory>(cam);
		manager.ScrollContainer = Make("ScrollContainer", null, Vector3.zero);
		manager.ScrollArea = Make("ScrollableArea", null, Vector3.zero, typeof(BoxCollider), typeof(tk2dUIScrollableArea)).GetComponent<tk2dUIScrollableArea>();
		// The scroll area's content container is the same object the manager holds.
		manager.ScrollArea.contentContainer = manager.ScrollContainer;
		Make("AdNendIcon", null, Vector3.zero, typeof(NendAdIcon));
		GameObject button = Make("StoryStageButton", null, Vector3.zero, typeof(Renderer), typeof(BoxCollider), typeof(AudioSource), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(StorySelectButton));
		// The card's details show when it is opened (OpenPaper).
		Hidden(button.GetComponent<StorySelectButton>(), false, "Title", "Infomation", "StageDescription");
		// Title, Infomation and StageDescription stay active with renderer and collider off; these
		// four fields are made inactive.
		Hidden(button.GetComponent<StorySelectButton>(), true, "closeButton", "bk", "charSelectHeader", "twitterButton");
		// Made a prefab only after its hidden fields are in place under it.
		Prefab(button, true);
	}

	static void Result()
	{
		Hidden(Add<GameOverAnimation>(cam), true, "AdIcon", "AdWebVewTop", "AdBottom");
		Add<RankingMemberCheck>(cam);
		Hidden(Add<GameOverCharSelect>(cam), false, "Elen", "Mikasa", "Jean", "Ani", "Rivay", "Hanji");
		Make("Score", null, Vector3.zero, typeof(tk2dTextMesh), typeof(DisplayScore));
		// The Twitter script's text field holds the TwitterText object.
		Make("Twitter", null, Vector3.zero, typeof(EndTwitter)).GetComponent<EndTwitter>().text = Make("TwitterText", null, Vector3.zero, typeof(TextMesh));
	}

	static void Levelup()
	{
		Levelup levelup = Add<Levelup>(cam);
		// Each of the seven bonus effect objects is stored in the Levelup field of the same name.
		foreach (string effect in new[] { "totalBonusEffect", "char1BonusEffect", "char2BonusEffect", "char3BonusEffect", "char4BonusEffect", "char5BonusEffect", "char6BonusEffect" })
			typeof(Levelup).GetField(effect).SetValue(levelup, Make(effect, null, Vector3.zero, typeof(AudioSource), typeof(BonusEffect)));
	}

	// ---- helpers ----

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// Placeholders that the scene starts hidden: renderer and collider off, or else the object inactive;
	/// ten for an array field. They sit under the script's object, so that a prefab's copies get their own.
	/// </summary>
	static void Hidden(MonoBehaviour script, bool inactive, params string[] fields)
	{
		// If the script's type lacks a public field of that name, f is null and the next line
		// throws.
		foreach (string field in fields)
		{
			FieldInfo f = script.GetType().GetField(field);
			GameObject[] blanks = new GameObject[f.FieldType.IsArray ? 10 : 1];
			for (int i = 0; i < blanks.Length; i++)
			{
				// For an array field named AdIcon the blanks are AdIcon0 to AdIcon9. A single
				// field's blank keeps the field's name.
				blanks[i] = Blank(f.FieldType.IsArray ? field + i : field, script.gameObject);
				// With inactive true, renderer and collider stay on but the object is deactivated.
				// With false, the object stays active with both off.
				blanks[i].renderer.enabled = blanks[i].collider.enabled = inactive;
				blanks[i].SetActive(!inactive);
			}
			// The cast to object gives both branches one type, so an array field receives the
			// array itself.
			f.SetValue(script, f.FieldType.IsArray ? (object)blanks : blanks[0]);
		}
	}

	/// <summary>
	/// Every object of a build is made here. With no parent it joins roots and is filled at the end
	/// of Build, or later by Prefab. The position is set after parenting, so it is relative to the
	/// parent.
	/// </summary>
	public static GameObject Make(string name, GameObject parent, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		else roots.Add(go);
		go.transform.localPosition = localPosition;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject Box(GameObject go, Vector3 size, bool trigger)
	{
		// An existing box collider is reused, so calling Box again only resizes it and sets its
		// trigger flag.
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>Fills each empty reference field of the scripts in the tree with a blank placeholder.</summary>
	static void Fill(GameObject root, bool prefab)
	{
		// Collects the whole tree breadth first. The list grows while it is walked, so the
		// children found at one level are visited in turn.
		List<GameObject> tree = new List<GameObject> { root };
		for (int i = 0; i < tree.Count; i++)
			for (int c = 0; c < tree[i].transform.childCount; c++) tree.Add(tree[i].transform.GetChild(c).gameObject);
		foreach (GameObject go in tree)
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
				foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					object value = f.GetValue(script);
					// Only GameObject[] fields count as arrays here, and an empty array is
					// replaced just as null is. The ten blanks are named field0 to field9 after
					// the field.
					if (f.FieldType == typeof(GameObject[]) && (value == null || ((Array)value).Length == 0))
					{
						GameObject[] blanks = new GameObject[10];
						// When prefab is true the blanks go under the root, so copies of the
						// prefab carry them; when false they stay unparented in the scene.
						for (int i = 0; i < blanks.Length; i++) blanks[i] = Blank(f.Name + i, prefab ? root : null);
						f.SetValue(script, blanks);
					}
					else if (value == null && typeof(Component).IsAssignableFrom(f.FieldType) && Outside(f.FieldType))
					{
						GameObject blank = Blank(f.Name, prefab ? root : null);
						// The blank's own component of that type is reused if it has one;
						// otherwise one is added.
						f.SetValue(script, blank.GetComponent(f.FieldType) ?? blank.AddComponent(f.FieldType));
					}
					else if (value == null && f.FieldType == typeof(GameObject))
						f.SetValue(script, Blank(f.Name, prefab ? root : null));
				}
	}

	static GameObject Prefab(GameObject go, bool register)
	{
		// Taken out of roots before filling, so Build's last pass does not fill it again with
		// unparented blanks.
		roots.Remove(go);
		Fill(go, true);
		// register picks Engine.RegisterPrefab, else Engine.MakePrefab. Characters stores the
		// MakePrefab result in the manager.
		return register ? Engine.RegisterPrefab(go) : Engine.MakePrefab(go);
	}

	// The engine's and the outside code's components; a field of one of the game's own scripts is linked by the scene.
	static bool Outside(Type t)
	{
		// Types in the same assembly as GameObject count as the engine's.
		return t.Assembly == typeof(GameObject).Assembly || t.Name.StartsWith("tk2d") || t == typeof(NendAdIcon) || t == typeof(AdsImobile) || t == typeof(WebViewObject);
	}

	/// <summary>
	/// With no parent the placeholder stays a root of its own. It never enters roots, so it is
	/// never filled.
	/// </summary>
	static GameObject Blank(string name, GameObject parent)
	{
		GameObject go = Engine.Placeholder(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}
}
