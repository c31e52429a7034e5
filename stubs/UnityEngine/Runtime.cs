// Stand-in for Unity's runtime services: Time, Application (settings from the environment), Debug,
// Input (settable by the host or a test), Screen, Resources (registered objects), SystemInfo, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Advance leaves fixedTime at the 0 that Reset gives it, while Unity's fixedTime moves on with
	/// the physics steps.
	/// </summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; }
		public static float timeScale { get; set; }
		public static int frameCount { get; internal set; }
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void Reset ()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = levelLoadTime = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1;
			frameCount = 0;
		}

		internal static void Advance (float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		static Time () { Reset (); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { Chinese, English, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string dataPath;
		/// <summary>Folder named by UNITY_PERSISTENT_DATA_PATH, else a new temp folder for this process.</summary>
		public static string persistentDataPath {
			get {
				if (dataPath == null) {
					dataPath = Environment.GetEnvironmentVariable ("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty (dataPath)) dataPath = Path.Combine (Path.GetTempPath (), "unity-data-" + Guid.NewGuid ().ToString ("N"));
					Directory.CreateDirectory (dataPath);
				}
				return dataPath;
			}
		}
		/// <summary>Folder named by UNITY_STREAMING_ASSETS_PATH, else StreamingAssets under the data folder.</summary>
		public static string streamingAssetsPath {
			get {
				string p = Environment.GetEnvironmentVariable ("UNITY_STREAMING_ASSETS_PATH");
				return string.IsNullOrEmpty (p) ? Path.Combine (persistentDataPath, "StreamingAssets") : p;
			}
		}
		public static string temporaryCachePath { get { return persistentDataPath; } }
		/// <summary>
		/// The platform is fixed to Android and isEditor to false on any machine, while Unity
		/// reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return Engine.PendingLevel != null; } }
		public static SystemLanguage systemLanguage { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static string unityVersion { get { return "4.6.0f3"; } }

		/// <summary>The URLs that OpenURL was asked to open.</summary>
		public static readonly List<string> OpenedUrls = new List<string> ();
		/// <summary>True once Quit was called.</summary>
		public static bool QuitCalled { get; private set; }

		internal static void Reset ()
		{
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			loadedLevelName = "";
			loadedLevel = -1;
			OpenedUrls.Clear ();
			QuitCalled = false;
			WWW.ApplySettings ();
		}

		static Application () { Reset (); }

		public static void LoadLevel (string name) { Engine.RequestLoad (name); }
		public static void LoadLevel (int index) { Engine.RequestLoad (Engine.SceneName (index)); }
		public static AsyncOperation LoadLevelAsync (string name) { return Engine.RequestLoad (name); }
		public static AsyncOperation LoadLevelAsync (int index) { return Engine.RequestLoad (Engine.SceneName (index)); }
		public static void OpenURL (string url) { OpenedUrls.Add (url); Debug.Log ("OpenURL " + url); }
		public static void Quit () { QuitCalled = true; Debug.Log ("Application.Quit"); }
		/// <summary>
		/// The request is ignored and no file is written, whereas Unity saves a PNG image under the
		/// given name.
		/// </summary>
		public static void CaptureScreenshot (string file) { }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log (object message) { Write ("Log", message); }
		public static void Log (object message, Object context) { Log (message); }
		public static void LogWarning (object message) { Write ("Warning", message); }
		public static void LogWarning (object message, Object context) { LogWarning (message); }
		public static void LogError (object message) { Write ("Error", message); Engine.Errors.Add (Convert.ToString (message)); }
		public static void LogError (object message, Object context) { LogError (message); }
		public static void LogException (Exception e) { LogError (e.ToString ()); }
		public static void DrawLine (Vector3 a, Vector3 b) { }
		public static void DrawLine (Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay (Vector3 a, Vector3 d) { }
		public static void DrawRay (Vector3 a, Vector3 d, Color c) { }
		public static void Break () { }

		static void Write (string kind, object message)
		{
			string line = kind + ": " + message;
			Engine.Log.Add (line);
			if (Engine.Echo) Console.WriteLine (line);
		}
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Home = 278 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	/// <summary>Input as the host or a test sets it: keys pressed for the next frame, held keys, axes.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode> ();
		static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int> ();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		static readonly HashSet<string> buttons = new HashSet<string> ();
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get; set; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch (int i) { return touches [i]; }

		internal static void Reset ()
		{
			held.Clear ();
			downFrame.Clear ();
			axes.Clear ();
			buttons.Clear ();
			acceleration = Vector3.zero;
			touches = new Touch[0];
		}

		static Input () { Reset (); }

		/// <summary>Presses the key during the next frame.</summary>
		public static void PressKey (KeyCode key) { downFrame [key] = Time.frameCount + 1; }
		public static void SetKey (KeyCode key, bool down) { if (down) held.Add (key); else held.Remove (key); }
		public static void SetAxis (string name, float value) { axes [name] = value; }
		public static void SetButton (string name, bool down) { if (down) buttons.Add (name); else buttons.Remove (name); }

		public static bool GetKeyDown (KeyCode key) { int f; return downFrame.TryGetValue (key, out f) && f == Time.frameCount; }
		/// <summary>
		/// Key releases are never reported here, while Unity returns true in the frame a key is let
		/// go.
		/// </summary>
		public static bool GetKeyUp (KeyCode key) { return false; }
		public static bool GetKey (KeyCode key) { return held.Contains (key) || GetKeyDown (key); }
		public static float GetAxis (string name) { float v; return axes.TryGetValue (name, out v) ? v : 0; }
		/// <summary>
		/// The raw axis is only the sign of the value set, so 0.4 gives 1 and -0.2 gives -1, while
		/// Unity returns an analog axis's unsmoothed value.
		/// </summary>
		public static float GetAxisRaw (string name) { return Math.Sign (GetAxis (name)); }
		public static bool GetButton (string name) { return buttons.Contains (name); }
		/// <summary>
		/// A held button counts as pressed in every frame it stays held, unlike Unity, which gives
		/// true only in the frame it went down.
		/// </summary>
		public static bool GetButtonDown (string name) { return buttons.Contains (name); }
		public static bool GetMouseButton (int b) { return false; }
		public static bool GetMouseButtonDown (int b) { return false; }
		public static bool GetMouseButtonUp (int b) { return false; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }
		public static float dpi { get { return 320; } }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier {
			get { string id = Environment.GetEnvironmentVariable ("UNITY_DEVICE_ID"); return string.IsNullOrEmpty (id) ? "standin-device-0001" : id; }
		}
		public static string deviceModel { get { return "Stand-in"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public static class Handheld
	{
		public static int VibrateCount { get; private set; }
		public static void Vibrate () { VibrateCount++; }
	}

	/// <summary>Assets by path, as the host or a test registered them; a missing path gives null.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();
		internal static void Reset () { assets.Clear (); }
		/// <summary>Registers an asset; a GameObject becomes a prefab: out of the scene, active when instantiated.</summary>
		public static void Register (string path, Object asset)
		{
			assets [path] = asset;
			var go = asset as GameObject;
			if (go != null) Engine.MakePrefab (go);
		}
		/// <summary>A registered asset, else a text asset from the game's Resources folder (next to
		/// the program), as Unity finds Assets/Resources/path.txt.</summary>
		public static Object Load (string path)
		{
			Object o;
			if (assets.TryGetValue (path, out o)) return o ? o : null;
			string file = System.IO.Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists (file) ? new TextAsset (File.ReadAllBytes (file)) { name = System.IO.Path.GetFileName (path) } : null;
		}
		public static Object Load (string path, Type type) { Object o = Load (path); return type.IsInstanceOfType (o) ? o : null; }
		public static T Load<T> (string path) where T : Object { return Load (path) as T; }
		public static Object[] LoadAll (string path) { return assets.Where (a => a.Key.StartsWith (path)).Select (a => a.Value).ToArray (); }
		public static AsyncOperation UnloadUnusedAssets () { return new AsyncOperation { isDone = true }; }
		public static void UnloadAsset (Object o) { }
	}

	public class TextAsset : Object
	{
		public TextAsset (byte[] bytes) { this.bytes = bytes; }
		public byte[] bytes { get; private set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString (bytes); } }
	}

	public struct LayerMask
	{
		public int value;
		/// <summary>
		/// Names other than the three built-in layers give 8 plus the name's hash modulo 24 made
		/// positive, so any unknown name still gets a layer from 8 to 31, where Unity returns -1.
		/// </summary>
		public static int NameToLayer (string name) { return name == "Default" ? 0 : name == "Ignore Raycast" ? 2 : name == "UI" ? 5 : 8 + Math.Abs (name.GetHashCode () % 24); }
		public static implicit operator int (LayerMask m) { return m.value; }
		public static implicit operator LayerMask (int v) { return new LayerMask { value = v }; }
	}

	public class PropertyAttribute : Attribute { }
	/// <summary>
	/// The min and max arguments are dropped, whereas Unity's RangeAttribute keeps them in public
	/// fields.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute (float min, float max) { } }
	[AttributeUsage (AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute (string t) { } }
	[AttributeUsage (AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage (AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu (string menu) { } }
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent (Type t) { } }
}
