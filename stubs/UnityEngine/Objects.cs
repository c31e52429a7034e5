// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Plain behaviour only: activation, messages by reflection, Instantiate as a copy of the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Mimics Unity's objects. Object equality and the bool conversion treat destroyed objects as
	/// null. Each GameObject registers itself in Engine.Objects and keeps its Transform as its
	/// first component. Changes in activation drive Awake, OnEnable and OnDisable on behaviours
	/// through Engine.Call.
	/// </summary>
	public class Object
	{
		static int nextId = 1;
		int id = nextId++;
		internal void Renew () { id = nextId++; destroyed = false; keepOnLoad = false; }
		internal bool destroyed;
		internal bool keepOnLoad;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID () { return id; }
		public HideFlags hideFlags { get; set; }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b)
		{
			if (IsNull (a) || IsNull (b)) return IsNull (a) && IsNull (b);
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode () { return id; }
		public static implicit operator bool (Object o) { return !IsNull (o); }
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static void Destroy (Object obj) { Destroy (obj, 0); }
		public static void Destroy (Object obj, float t) { if (!IsNull (obj)) Engine.ScheduleDestroy (obj, t); }
		public static void DestroyImmediate (Object obj) { if (!IsNull (obj)) Engine.DestroyNow (obj); }
		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			// For a child object this marks its root to survive loading, whereas Unity honours
			// DontDestroyOnLoad only for root objects and warns otherwise.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate (Object original) { return Engine.Clone (original, null, null); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Engine.Clone (original, position, rotation); }
		public static T Instantiate<T> (T original) where T : Object { return (T)Engine.Clone (original, null, null); }

		public static Object FindObjectOfType (Type type) { return FindObjectsOfType (type).FirstOrDefault (); }
		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof(T)); }
		public static Object[] FindObjectsOfType (Type type)
		{
			var found = new List<Object> ();
			foreach (GameObject go in Engine.Objects.ToArray ()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom (typeof(GameObject))) found.Add (go);
				found.AddRange (go.components.Where (c => type.IsInstanceOfType (c)));
			}
			return found.ToArray ();
		}
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 4, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool _activeSelf = true;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			Engine.Objects.Add (this);
			components.Add (new Transform { gameObject = this });
			foreach (Type t in types) AddComponent (t);
		}

		public Transform transform { get { return (Transform)components [0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy {
			get { return !destroyed && !isAsset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive (value); } }
		public bool isStatic { get; set; }

		public void SetActive (bool value)
		{
			if (value == _activeSelf) return;
			var before = transform.Walk ().Select (t => t.gameObject).Where (g => g.activeInHierarchy).ToList ();
			_activeSelf = value;
			if (value) {
				foreach (Transform t in transform.Walk ())
					if (t.gameObject.activeInHierarchy && !before.Contains (t.gameObject)) t.gameObject.Activated ();
			} else {
				foreach (GameObject g in before)
					if (!g.activeInHierarchy) g.Deactivated ();
			}
		}

		internal void Activated ()
		{
			foreach (Component c in components.ToArray ()) {
				var b = c as Behaviour;
				if (b == null || c.destroyed || !activeInHierarchy) continue;
				b.Wake ();
				if (b._enabled) b.Enable ();
			}
		}

		internal void Deactivated ()
		{
			foreach (Component c in components.ToArray ()) {
				var b = c as Behaviour;
				if (b != null && b._enabled && b.awoken) b.Disable ();
				if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines ();
			}
		}

		public bool CompareTag (string t) { return tag == t; }

		public Component GetComponent (Type type) { return components.FirstOrDefault (c => !c.destroyed && type.IsInstanceOfType (c)); }
		public T GetComponent<T> () { return (T)(object)GetComponent (typeof(T)); }
		public Component GetComponent (string type) { return components.FirstOrDefault (c => !c.destroyed && c.GetType ().Name == type); }
		public T[] GetComponents<T> () { return components.Where (c => !c.destroyed).OfType<T> ().ToArray (); }
		public Component[] GetComponents (Type type) { return components.Where (c => !c.destroyed && type.IsInstanceOfType (c)).ToArray (); }
		public T GetComponentInChildren<T> () { return GetComponentsInChildren<T> (false).FirstOrDefault (); }
		public Component GetComponentInChildren (Type type) { return GetComponentsInChildren<Component> (false).FirstOrDefault (c => type.IsInstanceOfType (c)); }
		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			return transform.Walk ().Where (t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany (t => t.gameObject.GetComponents<T> ()).ToArray ();
		}
		/// <summary>
		/// This walks the object itself and then its parents without checking whether they are
		/// active, whereas Unity's GetComponentInParent skips inactive objects by default.
		/// </summary>
		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T> ();
				if (c != null) return c;
			}
			return default(T);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }
		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			if (c is Behaviour && activeInHierarchy) {
				((Behaviour)c).Wake ();
				if (!c.destroyed && ((Behaviour)c)._enabled) ((Behaviour)c).Enable ();
			}
			return c;
		}

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }
		/// <summary>As in Unity, an inactive object receives no messages.</summary>
		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call (c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		/// <summary>
		/// The options argument is ignored. Each object gets the message with DontRequireReceiver,
		/// so no error is logged when nothing receives it, unlike Unity with RequireReceiver.
		/// </summary>
		public void BroadcastMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Transform t in transform.Walk ().ToArray ())
				if (t.gameObject.activeInHierarchy) t.gameObject.SendMessage (methodName, value, SendMessageOptions.DontRequireReceiver);
		}
		/// <summary>
		/// As in BroadcastMessage, options is ignored and a missing receiver is never reported.
		/// </summary>
		public void SendMessageUpwards (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage (methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>An active object by name, or by path of names from a root.</summary>
		public static GameObject Find (string name)
		{
			foreach (GameObject go in Engine.Objects.ToArray ()) {
				if (!go.activeInHierarchy) continue;
				if (name.Contains ("/")) {
					string path = name.TrimStart ('/');
					var root = go.transform.parent == null && path.StartsWith (go.name + "/") ? go.transform.Find (path.Substring (go.name.Length + 1)) : null;
					if (root != null && root.gameObject.activeInHierarchy) return root.gameObject;
				} else if (go.name == name) return go;
			}
			return null;
		}
		public static GameObject FindWithTag (string tag) { return FindGameObjectWithTag (tag); }
		public static GameObject FindGameObjectWithTag (string tag) { return FindGameObjectsWithTag (tag).FirstOrDefault (); }
		/// <summary>
		/// Tags are not checked against the defined tags: an undefined tag gives an empty array
		/// here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Engine.Objects.Where (g => g.activeInHierarchy && g.tag == tag).ToArray ();
		}
		/// <summary>
		/// Unity also adds a MeshFilter and gives each primitive a collider of matching shape; here
		/// there is no MeshFilter and every type but Sphere gets a BoxCollider.
		/// </summary>
		public static GameObject CreatePrimitive (PrimitiveType type)
		{
			var go = new GameObject (type.ToString (), typeof(MeshRenderer));
			go.AddComponent (type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
			return go;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public bool CompareTag (string t) { return _gameObject.tag == t; }

		public Component GetComponent (Type type) { return _gameObject.GetComponent (type); }
		public T GetComponent<T> () { return _gameObject.GetComponent<T> (); }
		public Component GetComponent (string type) { return _gameObject.GetComponent (type); }
		public T[] GetComponents<T> () { return _gameObject.GetComponents<T> (); }
		public T GetComponentInChildren<T> () { return _gameObject.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> () { return _gameObject.GetComponentsInChildren<T> (false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return _gameObject.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return _gameObject.GetComponentInParent<T> (); }

		public void SendMessage (string methodName) { _gameObject.SendMessage (methodName); }
		public void SendMessage (string methodName, object value) { _gameObject.SendMessage (methodName, value); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage (methodName, value, options); }
		public void SendMessage (string methodName, SendMessageOptions options) { _gameObject.SendMessage (methodName, options); }
		public void BroadcastMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _gameObject.BroadcastMessage (methodName, value, options); }

		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public AudioSource audio { get { return _gameObject.audio; } }
		public Animation animation { get { return _gameObject.animation; } }
		public Camera camera { get { return _gameObject.camera; } }
		public ParticleSystem particleSystem { get { return _gameObject.particleSystem; } }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		internal bool awoken, started, isEnabledNow;

		public bool enabled {
			get { return _enabled; }
			set {
				if (value == _enabled) return;
				_enabled = value;
				if (gameObject == null || !gameObject.activeInHierarchy || !awoken) return;
				if (value) Enable (); else Disable ();
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }

		internal void Wake ()
		{
			if (awoken) return;
			awoken = true;
			Engine.Call (this, "Awake", null);
		}
		internal void Enable ()
		{
			if (isEnabledNow) return;
			isEnabledNow = true;
			Engine.Call (this, "OnEnable", null);
		}
		internal void Disable ()
		{
			if (!isEnabledNow) return;
			isEnabledNow = false;
			Engine.Call (this, "OnDisable", null);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Engine.Routine> routines = new List<Engine.Routine> ();
		internal List<Engine.Invocation> invokes = new List<Engine.Invocation> ();
		public bool useGUILayout { get; set; }

		public static void print (object message) { Debug.Log (message); }

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.Start (this, routine, null); }
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }
		public Coroutine StartCoroutine (string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod (GetType (), methodName, value);
			object r = m.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value });
			return Engine.Start (this, (IEnumerator)r, methodName);
		}
		public Coroutine StartCoroutine_Auto (IEnumerator routine) { return StartCoroutine (routine); }
		public void StopCoroutine (string methodName) { foreach (var r in routines.Where (r => r.Name == methodName).ToArray ()) r.Stop (); }
		public void StopCoroutine (IEnumerator routine) { foreach (var r in routines.Where (r => r.Root == routine).ToArray ()) r.Stop (); }
		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.routine.Stop (); }
		public void StopAllCoroutines () { foreach (var r in routines.ToArray ()) r.Stop (); }

		public void Invoke (string methodName, float time) { invokes.Add (new Engine.Invocation (methodName, Time.time + time, -1)); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { invokes.Add (new Engine.Invocation (methodName, Time.time + time, repeatRate)); }
		public void CancelInvoke () { invokes.Clear (); }
		public void CancelInvoke (string methodName) { invokes.RemoveAll (i => i.Method == methodName); }
		public bool IsInvoking (string methodName) { return invokes.Any (i => i.Method == methodName); }
		public bool IsInvoking () { return invokes.Count > 0; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Engine.Routine routine;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// This is only ever 0 or 1, while Unity reports partial progress during loading.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}
}
