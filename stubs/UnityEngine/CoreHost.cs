// Stand-in for the Unity engine (UnityEngine): the host's calls (frames, input, scenes, physics messages) and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// Host-only calls: what the Unity editor or player would do around the scripts. The example and the tests use them; src never does.
	public static partial class Host
	{
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly List<string> sceneNames = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		// Set when a script calls Application.Quit.
		public static bool QuitAsked { get; internal set; }

		// Clears the whole world: objects, time, input, prefs, scenes and every stand-in's static state.
		public static void Reset()
		{
			// As when the player quits: every object is destroyed, with OnDisable and OnDestroy.
			foreach (GameObject go in World.objects.Where(o => o.transform.parent == null).ToList()) World.DestroyNow(go);
			foreach (GameObject go in World.objects.ToList()) World.DestroyNow(go);
			World.objects.Clear(); World.destroyQueue.Clear(); World.routines.Clear(); World.invokes.Clear();
			Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll();
			Screen.width = 1280; Screen.height = 720;
			sceneBuilders.Clear(); sceneNames.Clear(); OpenedUrls.Clear(); pendingScene = null;
			SceneManager.active = new Scene("Main", 0);
			Application.ResetApplication();
			Random.ResetRandom();
			ResetGui();
			MovementEffects.Timing.ResetTiming();
			UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.ResetCrossPlatformInput();
			ResetStore(); ResetMobile(); ResetMedia();
		}

		// A GameObject that is not active yet: set its components' fields, then SetActive(true) runs Awake and OnEnable, as a scene load does.
		public static GameObject Inactive(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		// A prefab asset: outside the scene (no frames, not found, components not woken); Instantiate makes live copies of it.
		public static GameObject Prefab(string name) { var go = new GameObject(name) { asset = true }; World.objects.Remove(go); return go; }

		// Scenes in build order; LoadScene builds the named one with its builder.
		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; if (!sceneNames.Contains(name)) sceneNames.Add(name); }
		// Unity loads a scene at the end of the current frame: roots not kept by DontDestroyOnLoad go, the builder makes the new scene.
		static string pendingScene;
		internal static void LoadScene(string name)
		{
			if (sceneBuilders.ContainsKey(name)) pendingScene = name;
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}
		static void LoadPendingScene()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in World.objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) World.DestroyNow(go);
			SceneManager.active = new Scene(name, sceneNames.IndexOf(name));
			sceneBuilders[name]();
		}

		// One frame of deltaTime seconds (scaled by Time.timeScale).
		public static void Step(float deltaTime)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.frameCount++;
			foreach (MonoBehaviour mb in World.Behaviours().Where(b => b.enabled && !b.started))
				if (!mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; World.Message(mb, "Start"); }
			Time.fixedAccumulator += Time.deltaTime;
			while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (GameObject go in World.objects.ToList().Where(o => o.activeInHierarchy))
					foreach (Component c in go.components.ToList()) if (!(c is MonoBehaviour) && !c.destroyed) c.EngineFixedUpdate(Time.fixedDeltaTime);
				Run("FixedUpdate");
				Time.deltaTime = dt;
			}
			Time.time = (float)(Time.clock += Time.deltaTime); // summed in double, so 0.1 s frames reach 2.5 s exactly
			Run("Update");
			foreach (Coroutine c in World.routines.ToList())
				if (!c.done && c.owner.gameObject.activeInHierarchy && Time.time >= c.resumeAt) World.Advance(c);
			foreach (World.Invocation i in World.invokes.Where(i => Time.time >= i.at).OrderBy(i => i.at).ToList())
			{
				World.invokes.Remove(i);
				if (!i.owner.destroyed) World.Call(i.owner, i.method, null);
			}
			MovementEffects.Timing.Tick();
			Run("LateUpdate");
			foreach (Camera cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
				foreach (MonoBehaviour mb in cam.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) World.Message(mb, "OnPreRender");
			foreach (Camera cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
				foreach (MonoBehaviour mb in cam.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) World.Message(mb, "OnPostRender");
			BeginGuiFrame();
			Run("OnGUI");
			World.routines.RemoveAll(c => c.done);
			foreach (var d in World.destroyQueue.Where(d => d.at <= Time.time).ToList()) { World.destroyQueue.Remove(d); World.DestroyNow(d.obj); }
			if (pendingScene != null) LoadPendingScene();
		}
		public static void Frames(int count, float deltaTime = 1f / 60f) { for (int i = 0; i < count; i++) Step(deltaTime); }
		static void Run(string message) { foreach (MonoBehaviour mb in World.Behaviours()) if (mb.enabled && !mb.destroyed && mb.started && mb.gameObject.activeInHierarchy) World.Message(mb, message); }

		// Input for the next frames.
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
		public static void SetMouse(Vector3 position, bool buttonDown) { Input.SetMouse(position, buttonDown); }

		// Physics messages the engine would send when colliders meet.
		public static void Trigger(string message, GameObject receiver, Collider other) { receiver.SendMessage(message, other); }
		public static void Collide(string message, GameObject receiver, Collision collision) { receiver.SendMessage(message, collision); }

		public static void SetPersistentDataPath(string path) { Application.persistentDataPath = path; }
		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
		public static IEnumerable<GameObject> Objects() { return World.objects.ToList(); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		internal static float fixedAccumulator;
		internal static double clock;
		internal static void Reset() { clock = 0; deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = fixedAccumulator = 0f; frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1f; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, F = 102, S = 115, W = 119, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304, LeftControl = 306 }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool mouseHeld;
		static int mouseDownAt = -1, mouseUpAt = -1;
		public static Vector3 mousePosition { get; private set; }

		// A key set down before frame N reads as pressed in frame N (frameCount is incremented at the frame's start).
		internal static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressedAt[key] = Time.frameCount + 1;
			if (!down) held.Remove(key);
		}
		internal static void SetMouse(Vector3 position, bool down)
		{
			mousePosition = position;
			if (down && !mouseHeld) mouseDownAt = Time.frameCount + 1;
			if (!down && mouseHeld) mouseUpAt = Time.frameCount + 1;
			mouseHeld = down;
		}
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressedAt.TryGetValue(key, out int f) && f == Time.frameCount; }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
		/// <summary>
		/// Only button 0 is tracked here, so buttons 1 and 2 always read false in these three
		/// calls. Unity also reports the right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDownAt == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUpAt == Time.frameCount; }
		internal static void Reset() { held.Clear(); pressedAt.Clear(); axes.Clear(); mouseHeld = false; mouseDownAt = mouseUpAt = -1; mousePosition = Vector3.zero; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		/// <summary>
		/// Save does nothing, since values live only in memory for the run. Unity writes them to
		/// the platform's preference store.
		/// </summary>
		public static void Save() { }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(LogType type, object message, Exception e = null)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			Application.Raise(text, e?.StackTrace ?? "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here, as in the LogWarning and LogError overloads below.
		/// In Unity it is the object the editor highlights when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e); }
		/// <summary>
		/// DrawLine has an empty body. Unity draws the line in the Scene view for the given
		/// duration.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Raise(string text, string stack, LogType type) { logMessageReceived?.Invoke(text, stack, type); }

		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static string persistentDataPath { get; internal set; } = System.IO.Path.GetTempPath();
		/// <summary>
		/// dataPath gives the same folder as persistentDataPath here. In Unity it is the game's own
		/// data folder, which is a different path.
		/// </summary>
		public static string dataPath { get { return persistentDataPath; } }
		public static string productName { get; internal set; } = "Game";
		public static string companyName { get; internal set; } = "Company";
		public static string identifier { get; internal set; } = "com.company.game";
		public static string version { get; internal set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// OpenURL only records the address in Host.OpenedUrls. Unity hands the address to the
		/// system to open.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
		/// <summary>
		/// Quit only sets Host.QuitAsked, and the run goes on. A Unity player closes instead, and
		/// the editor ignores the call.
		/// </summary>
		public static void Quit() { Host.QuitAsked = true; }
		internal static void ResetApplication() { logMessageReceived = null; platform = RuntimePlatform.LinuxPlayer; targetFrameRate = -1; Host.QuitAsked = false; }
	}

	public static class WWW
	{
		// Form encoding: spaces as '+', other reserved characters as %XX.
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	public struct Scene
	{
		public string name { get; }
		public int buildIndex { get; }
		internal Scene(string name, int index) { this.name = name; buildIndex = index; }
		/// <summary>
		/// Every root in the world is returned, including objects kept by DontDestroyOnLoad. Unity
		/// moves those objects into a separate scene, so its list for this scene leaves them out.
		/// </summary>
		public GameObject[] GetRootGameObjects() { return World.objects.Where(o => o.transform.parent == null).ToArray(); }
	}

	// Unity's attributes, kept for the inspector.
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t0) { m_Type0 = t0; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static Scene active = new Scene("Main", 0);
		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string name) { Host.LoadScene(name); }
		public static void LoadScene(int index)
		{
			if (index >= 0 && index < Host.sceneNames.Count) Host.LoadScene(Host.sceneNames[index]);
			else Debug.LogError("Cannot load scene: Invalid scene index " + index);
		}
	}
}
