// Stand-in for the Unity engine's player loop. The host program or a test drives it: Step runs one
// frame (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, Destroy), LoadLevel calls the
// scene builder that was registered for the name, Clone is Instantiate's copy of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject> ();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly List<string> sceneOrder = new List<string> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static string pendingLevel;
		static AsyncOperation pendingOperation;
		static float fixedAccumulator;

		/// <summary>Errors and exceptions that the game's scripts raised (Unity logs them and goes on).</summary>
		public static readonly List<string> Errors = new List<string> ();
		/// <summary>Everything Debug.Log and print wrote.</summary>
		public static readonly List<string> Log = new List<string> ();
		/// <summary>Write the log to the console as well.</summary>
		public static bool Echo;

		/// <summary>Clears every object, scene, resource, input and recorded call, and the clocks.</summary>
		public static void Reset ()
		{
			Objects.Clear ();
			pendingDestroys.Clear ();
			scenes.Clear ();
			sceneOrder.Clear ();
			pendingLevel = null;
			pendingOperation = null;
			fixedAccumulator = 0;
			Errors.Clear ();
			Log.Clear ();
			Time.Reset ();
			Input.Reset ();
			Resources.Reset ();
			Application.Reset ();
			AndroidJavaObject.Reset ();
			AudioListener.pause = false;
			Physics.gravity = new Vector3 (0, -9.81f, 0);
		}

		public static void RegisterScene (string name, Action builder)
		{
			scenes [name] = builder;
			if (!sceneOrder.Contains (name)) sceneOrder.Add (name);
		}

		internal static string SceneName (int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder [index] : null; }
		internal static int SceneIndex (string name) { return sceneOrder.IndexOf (name); }

		internal static AsyncOperation RequestLoad (string name)
		{
			pendingLevel = name;
			pendingOperation = new AsyncOperation ();
			return pendingOperation;
		}

		/// <summary>Loads the scene now: every object but those kept on load goes, then its builder runs.</summary>
		public static void LoadNow (string name)
		{
			if (!scenes.ContainsKey (name)) {
				Debug.LogError ("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in Objects.Where (g => g.transform.parent == null && !g.keepOnLoad).ToArray ())
				DestroyNow (go);
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneIndex (name);
			Time.levelLoadTime = Time.time;
			scenes [name] ();
		}

		public static string PendingLevel { get { return pendingLevel; } }

		/// <summary>One frame of dt seconds of real time.</summary>
		public static void Step (float dt = 0.02f)
		{
			if (pendingLevel != null) {
				string level = pendingLevel;
				AsyncOperation op = pendingOperation;
				pendingLevel = null;
				LoadNow (level);
				op.isDone = true;
			}
			Time.Advance (dt);
			foreach (Behaviour b in Live ())
				if (!b.started) {
					b.started = true;
					Call (b, "Start", null);
				}
			fixedAccumulator += Time.deltaTime;
			// Nothing caps the fixed steps per frame here, so a long dt runs as many FixedUpdate
			// calls as fit in it; Unity stops fixed updates at Time.maximumDeltaTime per frame.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f && Time.fixedDeltaTime > 0) {
				fixedAccumulator -= Time.fixedDeltaTime;
				float saved = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (Behaviour b in Live ()) if (b.started) Call (b, "FixedUpdate", null);
				Time.deltaTime = saved;
			}
			foreach (Behaviour b in Live ()) if (b.started) Call (b, "Update", null);
			foreach (MonoBehaviour m in AllBehaviours ().OfType<MonoBehaviour> ()) {
				foreach (Invocation i in m.invokes.ToArray ()) {
					if (i.Time > Time.time || !m.invokes.Contains (i)) continue;
					if (i.Repeat < 0) m.invokes.Remove (i); else i.Time += Math.Max (i.Repeat, Time.deltaTime);
					if (!m.destroyed) Call (m, i.Method, null);
				}
			}
			foreach (MonoBehaviour m in AllBehaviours ().OfType<MonoBehaviour> ())
				foreach (Routine r in m.routines.ToArray ())
					if (r.Ready ()) r.Advance ();
			foreach (Behaviour b in Live ()) if (b.started) Call (b, "LateUpdate", null);
			foreach (var d in pendingDestroys.ToArray ())
				if (d.Value <= Time.time) {
					pendingDestroys.Remove (d);
					DestroyNow (d.Key);
				}
		}

		/// <summary>Runs frames until the condition holds or maxFrames have run; returns the condition.</summary>
		public static bool RunUntil (Func<bool> condition, int maxFrames = 10000, float dt = 0.02f)
		{
			for (int i = 0; i < maxFrames && !condition (); i++) Step (dt);
			return condition ();
		}

		public static void Run (float seconds, float dt = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-6f; t += dt) Step (dt);
		}

		static IEnumerable<Component> AllBehaviours ()
		{
			return Objects.ToArray ().SelectMany (g => g.components.ToArray ()).Where (c => c is Behaviour && !c.destroyed);
		}

		static IEnumerable<Behaviour> Live ()
		{
			foreach (GameObject g in Objects.ToArray ()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray ()) {
					var b = c as Behaviour;
					if (b != null && !b.destroyed && b._enabled && b.awoken && g.activeInHierarchy) yield return b;
				}
			}
		}

		internal static MethodInfo FindMethod (Type type, string name, object value)
		{
			string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType ().Name);
			MethodInfo m;
			if (methods.TryGetValue (key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType) {
				var found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where (x => x.Name == name && x.GetParameters ().Length <= 1).ToArray ();
				m = found.FirstOrDefault (x => x.GetParameters ().Length == 1 && value != null && x.GetParameters () [0].ParameterType.IsInstanceOfType (value))
					?? found.FirstOrDefault (x => x.GetParameters ().Length == (value == null ? 0 : 1))
					?? found.FirstOrDefault ();
			}
			methods [key] = m;
			return m;
		}

		/// <summary>Calls a message method by name as Unity does; false when the object has none.</summary>
		internal static bool Call (Component target, string name, object value)
		{
			MethodInfo m = FindMethod (target.GetType (), name, value);
			if (m == null) return false;
			try {
				ParameterInfo[] ps = m.GetParameters ();
				object arg = ps.Length == 0 ? null : value ?? (ps [0].ParameterType.IsValueType ? Activator.CreateInstance (ps [0].ParameterType) : null);
				object r = m.Invoke (target, ps.Length == 0 ? null : new[] { arg });
				// This runs any message that returns an IEnumerator as a coroutine, Update and
				// LateUpdate included; Unity logs an error for an Update written as a coroutine.
				if (r is IEnumerator && target is MonoBehaviour) Start ((MonoBehaviour)target, (IEnumerator)r, name);
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
			}
			return true;
		}

		internal static Coroutine Start (MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine (owner, routine, name);
			owner.routines.Add (r);
			r.Advance ();
			return r.Handle;
		}

		internal class Routine
		{
			readonly MonoBehaviour owner;
			readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
			public readonly IEnumerator Root;
			public readonly string Name;
			public readonly Coroutine Handle = new Coroutine ();
			public bool Done;
			object waitingFor;
			float waitUntil;
			int lastFrame;

			public Routine (MonoBehaviour owner, IEnumerator root, string name)
			{
				this.owner = owner;
				Root = root;
				Name = name;
				Handle.routine = this;
				stack.Push (root);
			}

			public void Stop ()
			{
				Done = true;
				owner.routines.Remove (this);
			}

			public bool Ready ()
			{
				if (Done || lastFrame == Time.frameCount) return false;
				if (waitingFor is WaitForSeconds) return Time.time >= waitUntil;
				if (waitingFor is Coroutine) return ((Coroutine)waitingFor).routine == null || ((Coroutine)waitingFor).routine.Done;
				if (waitingFor is AsyncOperation) return ((AsyncOperation)waitingFor).isDone;
				if (waitingFor is WWW) return ((WWW)waitingFor).isDone;
				// Any other yielded value, null included, resumes at the next frame's coroutine
				// pass after Invoke; Unity resumes WaitForFixedUpdate after FixedUpdate and
				// WaitForEndOfFrame at the end of the same frame.
				return true;
			}

			public void Advance ()
			{
				lastFrame = Time.frameCount;
				while (!Done) {
					IEnumerator top = stack.Peek ();
					bool more;
					try {
						more = top.MoveNext ();
					} catch (Exception e) {
						Debug.LogException (e);
						more = false;
						stack.Clear ();
					}
					if (!more) {
						if (stack.Count > 0) stack.Pop ();
						if (stack.Count == 0) Stop ();
						continue;
					}
					object current = top.Current;
					if (current is IEnumerator) {
						stack.Push ((IEnumerator)current);
						continue;
					}
					waitingFor = current;
					if (current is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)current).seconds;
					return;
				}
			}
		}

		internal class Invocation
		{
			public readonly string Method;
			public float Time;
			public readonly float Repeat;
			public Invocation (string method, float time, float repeat) { Method = method; Time = time; Repeat = repeat; }
		}

		internal static void MakePrefab (GameObject go)
		{
			if (go.transform._parent != null) {
				go.transform._parent.children.Remove (go.transform);
				go.transform._parent = null;
			}
			foreach (Transform t in go.transform.Walk ()) {
				t.gameObject.isAsset = true;
				Objects.Remove (t.gameObject);
			}
			go._activeSelf = true;
		}

		internal static void ScheduleDestroy (Object obj, float t)
		{
			if (!pendingDestroys.Any (d => ReferenceEquals (d.Key, obj))) pendingDestroys.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null) {
				if (go.activeInHierarchy) foreach (Transform t in go.transform.Walk ().ToArray ()) t.gameObject.Deactivated ();
				foreach (Transform t in go.transform.Walk ().Reverse ().ToArray ()) {
					foreach (Component c in t.gameObject.components.ToArray ()) {
						if (c is Behaviour && ((Behaviour)c).awoken) Call (c, "OnDestroy", null);
						if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines ();
						c.destroyed = true;
					}
					t.gameObject.destroyed = true;
					Objects.Remove (t.gameObject);
				}
				if (go.transform._parent != null) go.transform._parent.children.Remove (go.transform);
				return;
			}
			var comp = obj as Component;
			if (comp != null) {
				// Destroying a Transform does nothing here and logs nothing; Unity logs an error
				// and tells you to destroy the game object instead.
				if (comp is Transform) return;
				var b = comp as Behaviour;
				if (b != null && b._enabled && b.awoken && comp.gameObject.activeInHierarchy) b.Disable ();
				if (b != null && b.awoken) Call (comp, "OnDestroy", null);
				if (comp is MonoBehaviour) ((MonoBehaviour)comp).StopAllCoroutines ();
				comp.destroyed = true;
				comp.gameObject.components.Remove (comp);
				return;
			}
			obj.destroyed = true;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>Instantiate: a copy of the object's tree, each engine component with its state and
		/// each script with the fields Unity serializes, references into the tree pointing at the
		/// copies; the copy wakes if the original is active.</summary>
		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			// An object that is neither a GameObject nor a Component, such as a ScriptableObject
			// or a Material, comes back as the same instance here; Unity's Instantiate returns a
			// new copy of it.
			if (source == null) return original;
			var map = new Dictionary<Object, Object> ();
			var copies = new List<Component> ();
			GameObject root = CloneTree (source, null, map, copies);
			root.name = source.name + "(Clone)";
			foreach (Component c in copies) Remap (c, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			root.SetActive (source._activeSelf);
			return original is GameObject ? root : map [original];
		}

		static GameObject CloneTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			var go = new GameObject (source.name) { tag = source.tag, layer = source.layer };
			go._activeSelf = parent != null && source._activeSelf;
			map [source] = go;
			Transform st = source.transform, t = go.transform;
			map [st] = t;
			if (parent != null) {
				t._parent = parent;
				parent.children.Add (t);
			}
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.components.Skip (1).Where (c => !c.destroyed)) {
				Component copy;
				if (c is MonoBehaviour) {
					// A script's copy is a new instance given the fields Unity serializes; every other
					// field keeps its initializer's value.
					copy = (Component)Activator.CreateInstance (c.GetType (), true);
					((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
					for (Type type = c.GetType (); type != typeof(MonoBehaviour); type = type.BaseType)
						foreach (FieldInfo f in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined (typeof(SerializeField), false)) && Serialized (f.FieldType))
								f.SetValue (copy, f.GetValue (c));
				} else {
					copy = (Component)memberwiseClone.Invoke (c, null);
					copy.Renew ();
				}
				copy.gameObject = go;
				var b = copy as Behaviour;
				if (b != null) b.awoken = b.started = b.isEnabledNow = false;
				var m = copy as MonoBehaviour;
				if (m != null) {
					m.routines = new List<Routine> ();
					m.invokes = new List<Invocation> ();
				}
				go.components.Add (copy);
				map [c] = copy;
				copies.Add (copy);
			}
			foreach (Transform child in st.children.Where (c => !c.destroyed).ToArray ())
				CloneTree (child.gameObject, t, map, copies);
			return go;
		}

		/// <summary>The field types Unity serializes: primitives, enums, strings, objects, the engine's
		/// own types, [Serializable] classes and structs, and arrays and lists of them.</summary>
		static bool Serialized (Type t)
		{
			// An array or list of arrays or lists also passes this test, so its field is copied;
			// Unity does not serialize nested containers, so in Unity such a field keeps its
			// initializer's value in the copy.
			if (t.IsArray) return Serialized (t.GetElementType ());
			if (t.IsGenericType) return t.GetGenericTypeDefinition () == typeof(List<>) && Serialized (t.GetGenericArguments () [0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom (t) || t.Assembly == typeof(Object).Assembly
				|| t.IsSerializable && !typeof(Delegate).IsAssignableFrom (t) && t.Assembly != typeof(object).Assembly;
		}

		static void Remap (Component copy, Dictionary<Object, Object> map)
		{
			for (Type type = copy.GetType (); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType) {
				foreach (FieldInfo f in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly) continue;
					object v = f.GetValue (copy);
					f.SetValue (copy, RemapValue (v, map));
				}
			}
		}

		static object RemapValue (object v, Dictionary<Object, Object> map)
		{
			Object o;
			if (v is Object && map.TryGetValue ((Object)v, out o)) return o;
			var array = v as Array;
			if (array != null) {
				var a = (Array)array.Clone ();
				for (int i = 0; i < a.Length; i++) a.SetValue (RemapValue (a.GetValue (i), map), i);
				return a;
			}
			if (v is IList && v.GetType ().IsGenericType && v.GetType ().GetGenericTypeDefinition () == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance (v.GetType ());
				foreach (object e in (IList)v) list.Add (RemapValue (e, map));
				return list;
			}
			// A serialized class (such as an NGUI EventDelegate) is copied with the object, and what
			// it points at inside the copied tree is the copy's.
			if (v != null && !(v is Object) && !v.GetType ().IsValueType && v.GetType ().IsSerializable && v.GetType ().Assembly != typeof(object).Assembly
				&& !typeof(Delegate).IsAssignableFrom (v.GetType ())) {
				object copy = memberwiseClone.Invoke (v, null);
				foreach (FieldInfo f in v.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue (copy, RemapValue (f.GetValue (copy), map));
				return copy;
			}
			return v;
		}
	}
}
