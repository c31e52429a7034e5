using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine stand-in, an empty save folder and the game's static
/// state as at launch; a test that needs the server gets its own stand-in. Scenes and prefabs
/// come from the host's builders.
/// </summary>
public abstract class GameTest : Scenes, IDisposable
{
	GameServer server;

	protected GameTest ()
	{
		Environment.SetEnvironmentVariable ("STANDIN_SERVER", null);
		foreach (string entry in Directory.GetFileSystemEntries (Application.persistentDataPath)) {
			if (Directory.Exists (entry)) Directory.Delete (entry, true); else File.Delete (entry);
		}
		Restart ();
	}

	/// <summary>Quits and launches the game again on this device: the engine, the game's static
	/// state and what it held in memory are gone; the save folder stays.</summary>
	protected static void Restart ()
	{
		Engine.Reset ();
		AdColony.Ads.Reset ();
		ResetStatics ();
	}

	public virtual void Dispose ()
	{
		if (server != null) server.Dispose ();
		Environment.SetEnvironmentVariable ("UNITY_DEVICE_ID", null);
	}

	string device = "A";
	readonly string devices = Path.Combine (Path.GetTempPath (), "devices-" + Guid.NewGuid ().ToString ("N"));

	/// <summary>Puts this device's save folder aside and goes on as another device (a new player,
	/// or one used before), restarted as at launch; the server stays.</summary>
	protected void UseDevice (string name)
	{
		string data = Application.persistentDataPath;
		Move (data, Path.Combine (devices, device));
		Move (Path.Combine (devices, name), data);
		device = name;
		Environment.SetEnvironmentVariable ("UNITY_DEVICE_ID", "device-" + name);
		Restart ();
		// The title loads the save first; what the test sets next goes on top of it.
		GameData.Load ();
	}

	static void Move (string from, string to)
	{
		Directory.CreateDirectory (to);
		if (!Directory.Exists (from)) return;
		foreach (string file in Directory.GetFiles (from, "*", SearchOption.AllDirectories)) {
			string target = Path.Combine (to, Path.GetRelativePath (from, file));
			Directory.CreateDirectory (Path.GetDirectoryName (target));
			File.Move (file, target, true);
		}
		foreach (string dir in Directory.GetDirectories (from)) Directory.Delete (dir, true);
	}

	/// <summary>Starts the server stand-in and points the game's addresses at it.</summary>
	protected GameServer Server {
		get {
			if (server == null) {
				server = GameServer.Start ();
				Environment.SetEnvironmentVariable ("STANDIN_SERVER", server.Url);
				WWW.ApplySettings ();
			}
			return server;
		}
	}

	static Dictionary<FieldInfo, object> launchState;

	/// <summary>Puts every static field of the game and the plug-ins back to its value at launch
	/// (read once, before any test changed it).</summary>
	static void ResetStatics ()
	{
		if (launchState == null) {
			launchState = new Dictionary<FieldInfo, object> ();
			foreach (Assembly assembly in new[] { typeof(GameData).Assembly, typeof(UILabel).Assembly })
				foreach (Type type in assembly.GetTypes ().Where (t => !t.ContainsGenericParameters))
					foreach (FieldInfo f in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) launchState [f] = Copy (f.GetValue (null));
		}
		foreach (var field in launchState) field.Key.SetValue (null, Copy (field.Value));
	}

	static readonly MethodInfo memberwiseClone = typeof(object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

	static object Copy (object value)
	{
		if (value == null || value is string || value is Delegate || value is UnityEngine.Object || value.GetType ().IsValueType) return value;
		if (value is Array) return ((Array)value).Clone ();
		Type type = value.GetType ();
		if (value is IEnumerable && type.GetConstructor (Type.EmptyTypes) != null) {
			object copy = Activator.CreateInstance (type);
			if (value is IDictionary) {
				foreach (DictionaryEntry e in (IDictionary)value) ((IDictionary)copy).Add (e.Key, e.Value);
			} else {
				MethodInfo add = type.GetMethods ().First (m => m.Name == "Add" && m.GetParameters ().Length == 1);
				foreach (object item in (IEnumerable)value) add.Invoke (copy, new[] { item });
			}
			return copy;
		}
		return memberwiseClone.Invoke (value, null);
	}

	protected static void Frames (int n = 1) { for (int i = 0; i < n; i++) Engine.Step (); }

	protected static void AssertNoErrors () { Assert.True (Engine.Errors.Count == 0, string.Join ("\n", Engine.Errors)); }
}
