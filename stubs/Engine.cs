// Stand-in for the Unity player loop: scenes, object creation and cloning, messages, coroutines,
// invokes and destruction. The host registers scenes and prefabs and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static List<GameObject> sceneObjects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> routines = new List<Coroutine>();
		static List<Scheduled> scheduled = new List<Scheduled>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static bool buildingPrefab;
		static bool holdAwake;
		static bool inFrame;
		static string pendingScene;
		static AsyncOperation pendingAsync;

		public static bool quitRequested;

		class Scheduled
		{
			public Component owner;
			public string method;
			public float time;
			public float repeat;
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get { return sceneObjects.FindAll(g => !g.destroyed); }
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Builds a prefab outside any scene: no Awake, not found by Find.
		public static GameObject Prefab(string resourcesPath, Func<GameObject> build)
		{
			buildingPrefab = true;
			GameObject root;
			try { root = build(); } finally { buildingPrefab = false; }
			if (resourcesPath != null) { prefabs[resourcesPath] = root; }
			return root;
		}

		public static void Reset()
		{
			UnloadScene();
			scenes.Clear();
			prefabs.Clear();
			pendingScene = null;
			pendingAsync = null;
			quitRequested = false;
			Time.time = 0;
			Input.Reset();
			Physics2D.Reset();
		}

		internal static void Created(GameObject go)
		{
			go.inScene = !buildingPrefab;
			if (go.inScene) { sceneObjects.Add(go); }
		}

		internal static void Attach(GameObject go, Component c, bool awake)
		{
			c.gameObject = go;
			go.components.Add(c);
			if (go.inScene && c is MonoBehaviour b) {
				behaviours.Add(b);
				if (awake) { Awake(b); }
			}
			if (go.inScene && c is Collider2D collider) { Physics2D.Add(collider); }
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken || holdAwake || !b.gameObject.inScene || b.destroyed || !b.gameObject.activeInHierarchy) { return; }
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void Activated(GameObject go)
		{
			if (holdAwake || !go.inScene || !go.activeInHierarchy) { return; }
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b) { Awake(b); }
			}
			foreach (Transform child in go.transform.children.ToArray()) { Activated(child.gameObject); }
		}

		// Finds a method by name on the type or any base class, private ones included.
		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out MethodInfo found)) { return found; }
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}

		internal static void Send(Component target, string name, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if (method == null) { return; }
			try {
				object result = method.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour b) { StartCoroutine(b, routine); }
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static GameObject Find(string path)
		{
			foreach (GameObject go in sceneObjects) {
				if (go.destroyed || !go.activeInHierarchy) { continue; }
				if (path.Contains("/")) {
					string full = go.transform.Path();
					if (full == path || full.EndsWith("/" + path)) { return go; }
				}
				else if (go.name == path) {
					return go;
				}
			}
			return null;
		}

		// Clones the whole hierarchy as the engine does: each component is made fresh, then its
		// serialized fields are copied, with references inside the hierarchy pointing at the clones.
		internal static Object Clone(Object original)
		{
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			bool held = holdAwake;
			holdAwake = true;
			GameObject copy = CloneTree(source, null, map, pairs);
			foreach (var pair in pairs) { Serializer.CopyFields(pair.Key, pair.Value, map); }
			holdAwake = held;
			Activated(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
			if (parent != null) { copy.transform.SetParent(parent, false); }
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) { continue; }
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(copy, made, false);
				map[c] = made;
				pairs.Add(new KeyValuePair<Component, Component>(c, made));
			}
			foreach (Transform child in source.transform.children) {
				if (!child.destroyed) { CloneTree(child.gameObject, copy.transform, map, pairs); }
			}
			return copy;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) { return; }
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) { return; }
			Physics2D.Leave(obj);
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) { DestroyNow(child.gameObject); }
				if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
				foreach (Component c in go.components) { c.destroyed = true; }
				go.destroyed = true;
			}
			else if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = owner, routine = routine };
			if (Step(coroutine)) { routines.Add(coroutine); }
			return coroutine;
		}

		// Runs the coroutine to its next yield; false once it has ended.
		static bool Step(Coroutine coroutine)
		{
			try {
				if (!coroutine.routine.MoveNext()) { return false; }
			}
			catch (Exception e) {
				Debug.LogException(e);
				return false;
			}
			// Only WaitForSeconds delays a resume in this stub; any other yielded value, such as a
			// nested coroutine, resumes on the next frame, where Unity would wait for it to
			// finish.
			coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
			return true;
		}

		internal static void Schedule(Component owner, string method, float delay, float repeat)
		{
			scheduled.Add(new Scheduled { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void Unschedule(Component owner)
		{
			scheduled.RemoveAll(s => s.owner == owner);
		}

		static bool Running(Component c)
		{
			return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.awoken && !b.started && Running(b)) {
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		public static void Frame()
		{
			inFrame = true;
			Time.time += Time.deltaTime;
			Input.BeginFrame();

			StartPending();

			Physics2D.MouseEvents();

			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.started && Running(b)) { Send(b, "Update"); }
			}

			foreach (Scheduled s in scheduled.ToArray()) {
				if (s.owner.destroyed) { scheduled.Remove(s); continue; }
				if (s.time > Time.time + 1e-4f) { continue; }
				if (s.repeat > 0) { s.time += s.repeat; } else { scheduled.Remove(s); }
				if (s.owner is MonoBehaviour mb) { Send(mb, s.method); } else { s.owner.gameObject.SendMessage(s.method); }
			}

			foreach (Coroutine c in routines.ToArray()) {
				if (!Running(c.owner)) { routines.Remove(c); continue; }
				if (c.resumeAt > Time.time + 1e-4f) { continue; }
				if (!Step(c)) { routines.Remove(c); }
			}

			// The engine starts an object before its first physics step, so one made this frame is started here.
			StartPending();
			Physics2D.Triggers();

			foreach (var entry in destroyQueue.ToArray()) {
				if (entry.Value <= Time.time + 1e-4f) {
					destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
			sceneObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);

			if (pendingAsync != null) {
				// In this stub the load follows a fixed schedule. Progress rises by 0.1 a frame
				// until it reaches 0.85, and the scene loads on the following frame, about ten
				// frames after the request. In Unity, progress follows the real load.
				if (pendingAsync.progress < 0.85f) {
					pendingAsync.progress += 0.1f;
				}
				else {
					AsyncOperation done = pendingAsync;
					pendingAsync = null;
					LoadNow(done.sceneName);
					done.progress = 1f;
					done.isDone = true;
				}
			}
			if (pendingScene != null) {
				string name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}

			Input.EndFrame();
			inFrame = false;
		}

		internal static void LoadScene(string name)
		{
			if (inFrame) { pendingScene = name; } else { LoadNow(name); }
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			pendingAsync = new AsyncOperation { sceneName = name };
			return pendingAsync;
		}

		static void UnloadScene()
		{
			Physics2D.Reset();
			foreach (GameObject go in sceneObjects) { DestroyNow(go); }
			sceneObjects = new List<GameObject>();
			behaviours = new List<MonoBehaviour>();
			routines = new List<Coroutine>();
			scheduled = new List<Scheduled>();
			destroyQueue = new List<KeyValuePair<Object, float>>();
		}

		// Destroys the current scene, builds the new one with Awake held back, then gives Awake
		// to every active component in creation order.
		static void LoadNow(string name)
		{
			UnloadScene();
			holdAwake = true;
			try { scenes[name](); } finally { holdAwake = false; }
			foreach (MonoBehaviour b in behaviours.ToArray()) { Awake(b); }
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at one sixtieth of a second in this stub, so every frame lasts the same time;
		/// Unity measures each frame's real duration.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float time;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		static string dataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify), ".local", "share", "game");

		// The engine makes this folder on first use.
		public static string persistentDataPath
		{
			get { System.IO.Directory.CreateDirectory(dataPath); return dataPath; }
			// This stub lets the path be set; in Unity persistentDataPath is read-only.
			set { dataPath = value; }
		}

		/// <summary>
		/// In this stub Quit only sets a flag for the host to read; Unity closes the running
		/// player.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values in this stub; Unity reports the real screen or window size.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed value in this stub; Unity reports the limit of the device's graphics hardware.
		/// </summary>
		public static int maxTextureSize = 2048;
		public static string deviceUniqueIdentifier = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public static class Debug
	{
		public static Action<string> onLog = Console.WriteLine;

		public static void Log(object message) { onLog(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { onLog("[error] " + message); }
		public static void LogException(Exception exception) { onLog("[exception] " + exception); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// A registered prefab, else a TextAsset from Assets/Resources of the working folder.
		public static Object Load(string path)
		{
			if (Engine.prefabs.TryGetValue(path, out Object prefab)) { return prefab; }
			foreach (string extension in new[] { ".json", ".txt" }) {
				string file = System.IO.Path.Combine("Assets", "Resources", path + extension);
				if (System.IO.File.Exists(file)) { return new TextAsset { name = path, text = System.IO.File.ReadAllText(file) }; }
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public class AsyncOperation
	{
		internal string sceneName;
		public float progress;
		public bool isDone;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
	}
}
