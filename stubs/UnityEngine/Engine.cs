// Stand-in for the Unity engine (UnityEngine.dll): the frame loop, messages, coroutines, Instantiate
// and Destroy. Engine is not a class of the real engine: it holds, in one place, the members the
// host (example/) and the tests use to play the engine's part: build a scene, run frames, pass on
// input. A frame is 1/60 s; FixedUpdate and the physics step run per 0.02 s of scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static bool loading;
		internal static string levelName = string.Empty;
		internal static string nextLevel;
		internal static Touch[] touches = new Touch[0];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static string typed;
		static float fixedTime;

		/// <summary>Builds the scene of the given name; set by the host. Application.LoadLevel hands it on.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Called on each new blank placeholder, so the host can give it the outside code's components.</summary>
		public static Action<GameObject> PlaceholderMade;
		public static int FrameCount;
		/// <summary>The scene's objects in the order they were made; the host picks the Nth of a name from it.</summary>
		public static List<GameObject> Scene { get { return scene; } }

		/// <summary>Forgets every object, prefab, input and the time, and reloads PlayerPrefs from its file.</summary>
		public static void Reset()
		{
			scene.Clear();
			prefabs.Clear();
			routines.Clear();
			doomed.Clear();
			touches = new Touch[0];
			keys.Clear();
			typed = null;
			nextLevel = null;
			levelName = string.Empty;
			Time.timeScale = 1;
			Time.time = 0;
			fixedTime = 0;
			FrameCount = 0;
			PlayerPrefs.Reload();
		}

		/// <summary>Builds the named scene through SceneBuilder, then wakes its active objects.</summary>
		public static void LoadScene(string name)
		{
			levelName = name;
			loading = true;
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { loading = false; }
			foreach (GameObject go in scene.ToArray())
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Awake(c);
		}

		/// <summary>Takes the object out of the scene and lets Resources.Load find it by its name.</summary>
		public static GameObject RegisterPrefab(GameObject prefab)
		{
			MakePrefab(prefab);
			prefabs[prefab.name] = prefab;
			return prefab;
		}

		/// <summary>Takes the object and its children out of the scene: an asset that Instantiate copies.</summary>
		public static GameObject MakePrefab(GameObject prefab)
		{
			foreach (GameObject go in Tree(prefab))
			{
				go.inScene = false;
				scene.Remove(go);
			}
			return prefab;
		}

		internal static GameObject Prefab(string name)
		{
			GameObject prefab;
			return prefabs.TryGetValue(name, out prefab) ? prefab : null;
		}

		/// <summary>A blank object: renderer, collider and audio source that do nothing, taking any message.</summary>
		public static GameObject Placeholder(string name)
		{
			GameObject go = new GameObject(name);
			go.blank = true;
			go.AddComponent<Renderer>();
			go.AddComponent<BoxCollider>().size = Vector3.zero;
			go.AddComponent<AudioSource>();
			if (PlaceholderMade != null) PlaceholderMade(go);
			return go;
		}

		/// <summary>One finger touches the screen at this pixel during the next frame.</summary>
		public static void Touch(float x, float y)
		{
			touches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Began } };
		}

		/// <summary>The key is held during the next frame.</summary>
		public static void Key(KeyCode key) { keys.Add(key); }

		/// <summary>What the player types into the text field drawn during the next frame.</summary>
		public static void Type(string text) { typed = text; }

		/// <summary>The phone pauses the app, then brings it back.</summary>
		public static void Pause()
		{
			Broadcast("OnApplicationPause", true);
			Broadcast("OnApplicationPause", false);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		public static void Frame()
		{
			float frame = 1f / 60f;
			Time.deltaTime = frame * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started || !Alive(mb)) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			fixedTime += Time.deltaTime;
			float step = Time.fixedDeltaTime;
			while (fixedTime >= step * 0.999f)
			{
				fixedTime -= step;
				float delta = Time.deltaTime;
				Time.deltaTime = step;
				Broadcast("FixedUpdate");
				Physics.Step(step);
				Time.deltaTime = delta;
			}
			Broadcast("Update");
			foreach (Coroutine c in routines.ToArray())
			{
				if (!Alive(c.owner)) c.done = true;
				else if (c.steppedFrame != FrameCount && Ready(c)) Step(c);
			}
			routines.RemoveAll(c => c.done);
			Broadcast("LateUpdate");
			GUI.offset = Vector2.zero;
			GUI.enabled = true;
			Broadcast("OnGUI");
			EndOfFrame();
			touches = new Touch[0];
			keys.Clear();
			typed = null;
			FrameCount++;
		}

		static void EndOfFrame()
		{
			while (doomed.Count > 0)
			{
				Object[] now = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in now) Remove(o);
			}
			if (nextLevel == null) return;
			string name = nextLevel;
			nextLevel = null;
			foreach (GameObject go in scene.ToArray()) Remove(go);
			routines.Clear();
			Debug.Log("Scene: " + name);
			LoadScene(name);
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !doomed.Contains(obj)) doomed.Add(obj);
		}

		static void Remove(Object obj)
		{
			if (obj == null) return;
			GameObject root = obj as GameObject;
			if (root == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (GameObject go in Tree(root))
			{
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				scene.Remove(go);
			}
			if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
		}

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			scene.Add(go);
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> all = new List<GameObject> { root };
			for (int i = 0; i < all.Count; i++)
				foreach (Transform child in all[i].transform.children) all.Add(child.gameObject);
			return all;
		}

		internal static void AwakeTree(GameObject root)
		{
			if (!root.inScene || loading || !root.activeInHierarchy) return;
			foreach (GameObject go in Tree(root))
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Awake(c);
		}

		internal static void Awake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		static bool Alive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in scene)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.enabled && mb.awoken) all.Add(mb);
					}
			return all;
		}

		internal static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (Alive(mb) && (mb.started || method == "OnApplicationPause")) Call(mb, method, args);
		}

		static MethodInfo Method(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a callback if the component has it, logging what it throws; a coroutine method is started.</summary>
		static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name, args.Length);
			if (m == null) return;
			object result = Run(mb, m, args);
			if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
		}

		static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static void InvokeIfPresent(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Method(mb.GetType(), name, 1);
			if (m != null) Run(mb, m, new[] { value });
		}

		/// <summary>Finds a method by name, with the value or without, and invokes it.</summary>
		internal static object Invoke(MonoBehaviour mb, string name, bool hasValue, object value)
		{
			MethodInfo m = Method(mb.GetType(), name, hasValue ? 1 : 0) ?? Method(mb.GetType(), name, hasValue ? 0 : 1);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 0 ? new object[0]
				: new[] { hasValue ? value : (m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null) };
			return Run(mb, m, args);
		}

		internal static void Send(GameObject go, string name, bool hasValue, object value)
		{
			if (!go.activeInHierarchy) return;
			bool taken = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (Method(mb.GetType(), name, hasValue ? 1 : 0) == null && Method(mb.GetType(), name, hasValue ? 0 : 1) == null) continue;
				taken = true;
				object result = Invoke(mb, name, hasValue, value);
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			}
			if (!taken && !go.blank) Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (routine == null) { c.done = true; return c; }
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			Step(c);
			if (!c.done) routines.Add(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.steppedFrame = FrameCount;
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			object w = c.routine.Current;
			if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w);
			if (w is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)w).seconds;
			c.wait = w;
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds) return Time.time >= c.waitUntil;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (c.wait is WWW) return ((WWW)c.wait).Finish();
			return true;
		}

		/// <summary>
		/// Instantiate: copies the object with its children and components; references inside the
		/// copy that point into the original point into the copy. Scripts keep their serialized
		/// (public) fields; the engine's own components keep all their state.
		/// </summary>
		internal static Object Clone(Object original, Action<Transform> place)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy;
			try { copy = Copy(source, null, map); }
			finally { loading = wasLoading; }
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			if (place != null) place(copy.transform);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is Component) Relink((Component)pair.Key, (Component)pair.Value, map);
			AwakeTree(copy);
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active, blank = source.blank };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children) Copy(child.gameObject, go.transform, map);
			return go;
		}

		static void Relink(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			bool script = from is MonoBehaviour;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && (!f.IsPublic || f.IsNotSerialized)) continue;
					// The engine serializes a script's null string as an empty one.
					object value = script && f.FieldType == typeof(string) ? f.GetValue(from) ?? string.Empty : f.GetValue(from);
					f.SetValue(to, CopyValue(value, map));
				}
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
			Array array = value as Array;
			if (array == null) return value;
			Array copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
			return copy;
		}
	}
}
