// Stand-in for Unity's physics, rendering, audio, animation and camera components. No solver and no
// renderer: they hold their state; AddForce/AddTorque change the velocities by ForceMode.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Acceleration and Impulse have other numbers here than in Unity, where they are 5 and 1.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse = 1 << 4, VelocityChange = 2 }
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
		FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor = Vector3.one;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7, sleepVelocity;
		public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true;
		public int solverIterationCount = 6;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint (centerOfMass); } }

		/// <summary>
		/// The change reaches velocity at once, while Unity applies forces at the next physics
		/// step.
		/// </summary>
		static Vector3 Change (Vector3 f, ForceMode mode, float mass)
		{
			switch (mode) {
			case ForceMode.Force: return f / mass * Time.fixedDeltaTime;
			case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
			case ForceMode.Impulse: return f / mass;
			default: return f;
			}
		}
		public void AddForce (Vector3 force) { AddForce (force, ForceMode.Force); }
		public void AddForce (Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change (force, mode, mass); }
		public void AddForce (float x, float y, float z) { AddForce (new Vector3 (x, y, z)); }
		public void AddForce (float x, float y, float z, ForceMode mode) { AddForce (new Vector3 (x, y, z), mode); }
		public void AddRelativeForce (Vector3 force, ForceMode mode = ForceMode.Force) { AddForce (transform.TransformDirection (force), mode); }
		/// <summary>
		/// The position is ignored, so no torque results, unlike Unity, where a force off the
		/// centre of mass also turns the body.
		/// </summary>
		public void AddForceAtPosition (Vector3 force, Vector3 pos, ForceMode mode = ForceMode.Force) { AddForce (force, mode); }
		public void AddTorque (Vector3 torque) { AddTorque (torque, ForceMode.Force); }
		/// <summary>
		/// Torque is divided by mass here, where Unity scales it by the inertia tensor.
		/// </summary>
		public void AddTorque (Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity += Change (torque, mode, mass); }
		public void AddTorque (float x, float y, float z) { AddTorque (new Vector3 (x, y, z)); }
		public void AddTorque (float x, float y, float z, ForceMode mode) { AddTorque (new Vector3 (x, y, z), mode); }
		public void AddRelativeTorque (Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque (transform.TransformDirection (torque), mode); }
		/// <summary>
		/// Moves the transform at once; Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition (Vector3 p) { transform.position = p; }
		public void MoveRotation (Quaternion r) { transform.rotation = r; }
		public void Sleep () { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp () { }
		public bool IsSleeping () { return velocity == Vector3.zero && angularVelocity == Vector3.zero; }
	}

	public class PhysicMaterial : Object { public float bounciness, dynamicFriction, staticFriction; }

	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger;
		public PhysicMaterial material, sharedMaterial;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody> (); } }
		/// <summary>
		/// The box is the transform's position and lossy scale whatever the collider's shape,
		/// unlike Unity, which bounds the collider's geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds (transform.position, transform.lossyScale); } }
	}
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1; }
	public class MeshCollider : Collider { public bool convex; }
	public class WheelCollider : Collider { public float radius, motorTorque, brakeTorque, steerAngle; public bool isGrounded; }
	public class Joint : Component { public Rigidbody connectedBody; public float breakForce = float.PositiveInfinity; }
	public class ConfigurableJoint : Joint { }
	public class HingeJoint : Joint { }
	public class Skybox : Behaviour { public Material material; }

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>What a collision callback receives; the host or a test makes it as the physics engine would.</summary>
	public class Collision
	{
		public Collision (Collider other) : this (other, Vector3.zero) { }
		public Collision (Collider other, Vector3 relativeVelocity)
		{
			collider = other;
			this.relativeVelocity = relativeVelocity;
			contacts = new[] { new ContactPoint { point = other.transform.position, normal = Vector3.up, otherCollider = other } };
		}
		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		public static readonly List<KeyValuePair<Collider, Collider>> IgnoredPairs = new List<KeyValuePair<Collider, Collider>> ();
		public static void IgnoreCollision (Collider a, Collider b) { IgnoreCollision (a, b, true); }
		public static void IgnoreCollision (Collider a, Collider b, bool ignore)
		{
			// Only the pair in the given order is removed or stored, so (b, a) is a separate
			// entry; Unity treats the pair without order.
			IgnoredPairs.RemoveAll (p => p.Key == a && p.Value == b);
			if (ignore) IgnoredPairs.Add (new KeyValuePair<Collider, Collider> (a, b));
		}
		public static void IgnoreLayerCollision (int a, int b) { }
		public static void IgnoreLayerCollision (int a, int b, bool ignore) { }
		// No scene geometry to cast against.
		public static bool Raycast (Vector3 origin, Vector3 dir) { return false; }
		public static bool Raycast (Vector3 origin, Vector3 dir, float distance) { return false; }
		public static bool Raycast (Vector3 origin, Vector3 dir, float distance, int mask) { return false; }
		public static bool Raycast (Vector3 origin, Vector3 dir, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		public static bool Raycast (Vector3 origin, Vector3 dir, out RaycastHit hit, float distance) { hit = default(RaycastHit); return false; }
		public static bool Raycast (Vector3 origin, Vector3 dir, out RaycastHit hit, float distance, int mask) { hit = default(RaycastHit); return false; }
		public static bool Raycast (Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance) { hit = default(RaycastHit); return false; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
	}
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	/// <summary>A texture that keeps the encoded bytes it was given.</summary>
	public class Texture2D : Texture
	{
		public byte[] EncodedData;
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
		public Texture2D (int width, int height, TextureFormat format, bool mipmap) : this (width, height) { }
		/// <summary>Keeps the bytes; a PNG sets the texture's size from its header.</summary>
		public bool LoadImage (byte[] data)
		{
			EncodedData = data;
			if (data == null || data.Length == 0) return false;
			// Any non-empty data returns true and only a PNG header sets the size, unlike Unity,
			// which decodes PNG or JPG and returns false on data it cannot read.
			if (data.Length >= 24 && data [1] == 'P' && data [2] == 'N' && data [3] == 'G') {
				width = data [16] << 24 | data [17] << 16 | data [18] << 8 | data [19];
				height = data [20] << 24 | data [21] << 16 | data [22] << 8 | data [23];
			}
			return true;
		}
		/// <summary>
		/// Returns the stored bytes as given, which need not be PNG, where Unity encodes the
		/// pixels.
		/// </summary>
		public byte[] EncodeToPNG () { return EncodedData ?? new byte[0]; }
		public void Apply () { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Never null here; Unity returns null for a name it does not know.
		/// </summary>
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		readonly Dictionary<string, object> properties = new Dictionary<string, object> ();
		public Material (Shader shader) { this.shader = shader; }
		/// <summary>
		/// Only shader, colour and main texture are copied; Unity copies every property.
		/// </summary>
		public Material (Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
		public void SetColor (string n, Color c) { if (n == "_Color") color = c; properties [n] = c; }
		public Color GetColor (string n) { object v; return n == "_Color" ? color : properties.TryGetValue (n, out v) ? (Color)v : Color.white; }
		public void SetFloat (string n, float f) { properties [n] = f; }
		public float GetFloat (string n) { object v; return properties.TryGetValue (n, out v) ? (float)v : 0; }
		public void SetTexture (string n, Texture t) { if (n == "_MainTex") mainTexture = t; properties [n] = t; }
		/// <summary>
		/// Any name sets the main texture offset, where Unity sets the named property.
		/// </summary>
		public void SetTextureOffset (string n, Vector2 o) { mainTextureOffset = o; }
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		Material[] _materials;
		public Material[] materials { get { return _materials ?? (_materials = new[] { new Material (Shader.Find ("Diffuse")) }); } set { _materials = value; } }
		public Material material { get { return materials [0]; } set { materials [0] = value; } }
		/// <summary>
		/// Shared and instance materials are the same objects here; Unity gives the renderer its
		/// own copy when material is first read.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		/// <summary>
		/// Unity means seen by some camera; here it is only enabled and active.
		/// </summary>
		public bool isVisible { get { return _enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds (transform.position, transform.lossyScale); } }
		public int sortingOrder;
		public bool castShadows, receiveShadows;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer { public void SetPosition (int i, Vector3 p) { } public void SetVertexCount (int n) { } }
	public class TrailRenderer : Renderer { public float time; }
	public class SpriteRenderer : Renderer { public Color color = Color.white; }
	public class Mesh : Object { public Vector3[] vertices; }
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool playOnAwake = true, loop, enableEmission = true;
		public float duration = 5, startSpeed, startSize = 1, emissionRate = 10;
		public Color startColor = Color.white;
		/// <summary>
		/// Always 0, and Emit adds nothing, unlike Unity.
		/// </summary>
		public int particleCount { get { return 0; } }
		public void Play () { isPlaying = true; }
		public void Play (bool withChildren) { Play (); }
		public void Stop () { isPlaying = false; }
		public void Pause () { isPlaying = false; }
		public void Clear () { }
		public void Emit (int count) { }
	}

	public class Projector : Behaviour { public float orthographicSize = 1, fieldOfView = 60; public bool orthographic = true; public Material material; }
	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1, range = 10; }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		/// <summary>
		/// aspect stays 16:9 until set, where Unity takes it from the screen and viewport.
		/// </summary>
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth, aspect = 16f / 9f;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public Rect rect = new Rect (0, 0, 1, 1);
		public static Camera main {
			get { GameObject go = GameObject.FindGameObjectWithTag ("MainCamera"); return go == null ? null : go.GetComponent<Camera> (); }
		}
		public static Camera current { get { return main; } }
		public Vector3 WorldToViewportPoint (Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint (p);
			float h = orthographic ? orthographicSize : Math.Max (local.z, 1e-3f) * Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3 (0.5f + local.x / (h * aspect) * 0.5f, 0.5f + local.y / h * 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint (Vector3 v)
		{
			float h = orthographic ? orthographicSize : Math.Max (v.z, 1e-3f) * Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.TransformPoint (new Vector3 ((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z));
		}
		public Vector3 WorldToScreenPoint (Vector3 p) { Vector3 v = WorldToViewportPoint (p); return new Vector3 (v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint (Vector3 p) { return ViewportToWorldPoint (new Vector3 (p.x / Screen.width, p.y / Screen.height, p.z)); }
		public Vector3 ScreenToViewportPoint (Vector3 p) { return new Vector3 (p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint (Vector3 v) { return new Vector3 (v.x * Screen.width, v.y * Screen.height, v.z); }
		/// <summary>
		/// The direction is not normalized and starts at the camera's position, unlike Unity, which
		/// gives a unit direction from the near plane.
		/// </summary>
		public Ray ScreenPointToRay (Vector3 p) { return new Ray (transform.position, ScreenToWorldPoint (new Vector3 (p.x, p.y, 1)) - transform.position); }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }
		/// <summary>The clips played once through PlayOneShot.</summary>
		public readonly List<AudioClip> OneShots = new List<AudioClip> ();
		/// <summary>
		/// isPlaying stays true until Stop or Pause, since no clip ever ends here, unlike Unity.
		/// </summary>
		public void Play () { isPlaying = true; }
		public void Play (ulong delay) { Play (); }
		public void PlayDelayed (float delay) { Play (); }
		public void Stop () { isPlaying = false; }
		public void Pause () { isPlaying = false; }
		public void PlayOneShot (AudioClip c) { OneShots.Add (c); }
		public void PlayOneShot (AudioClip c, float volumeScale) { OneShots.Add (c); }
		public static void PlayClipAtPoint (AudioClip c, Vector3 p) { }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1;
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1, time, normalizedTime, weight;
		public float length { get { return clip == null ? 0 : clip.length; } }
		public WrapMode wrapMode;
		public bool enabled;
		public AnimationClip clip;
	}

	/// <summary>Legacy animation: records what it was asked to play.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();
		public string Playing { get; private set; }
		public bool isPlaying { get { return Playing != null; } }
		public AnimationState this [string name] {
			get {
				AnimationState s;
				// An unknown name gets a new state, where Unity returns null.
				if (!states.TryGetValue (name, out s)) states [name] = s = new AnimationState { name = name };
				return s;
			}
		}
		/// <summary>
		/// Returns true and counts as playing even with no clip; Unity returns false when there is
		/// nothing to play.
		/// </summary>
		public bool Play () { Playing = clip == null ? "" : clip.name; return true; }
		public bool Play (string name) { Playing = name; return true; }
		public bool Play (string name, PlayMode mode) { return Play (name); }
		public void CrossFade (string name) { Play (name); }
		public void CrossFade (string name, float fade) { Play (name); }
		public void Stop () { Playing = null; }
		public void Stop (string name) { if (Playing == name) Playing = null; }
		public bool IsPlaying (string name) { return Playing == name; }
		public void Sample () { }
		public void AddClip (AnimationClip c, string name) { this [name].clip = c; }
		public IEnumerator GetEnumerator () { return states.Values.GetEnumerator (); }
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime, length;
		public int nameHash;
		public bool IsName (string name) { return nameHash == Animator.StringToHash (name); }
	}

	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	/// <summary>Mecanim animator: records the states played and the parameters set.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1;
		public bool applyRootMotion;
		public string State { get; private set; }
		public readonly List<string> Triggers = new List<string> ();
		public readonly Dictionary<string, object> Parameters = new Dictionary<string, object> ();
		/// <summary>
		/// string.GetHashCode differs from Unity's hash and on .NET Core changes between processes,
		/// so only hashes made here in one run compare equal.
		/// </summary>
		public static int StringToHash (string name) { return name.GetHashCode (); }
		public void Play (string state) { Play (state, -1, 0); }
		public void Play (string state, int layer) { Play (state, layer, 0); }
		public void Play (string state, int layer, float normalizedTime) { State = state; }
		public void CrossFade (string state, float t) { State = state; }
		public void SetTrigger (string name) { Triggers.Add (name); }
		public void ResetTrigger (string name) { Triggers.Remove (name); }
		public void SetBool (string name, bool v) { Parameters [name] = v; }
		public bool GetBool (string name) { object v; return Parameters.TryGetValue (name, out v) && (bool)v; }
		public void SetFloat (string name, float v) { Parameters [name] = v; }
		public float GetFloat (string name) { object v; return Parameters.TryGetValue (name, out v) ? (float)v : 0; }
		public void SetInteger (string name, int v) { Parameters [name] = v; }
		public int GetInteger (string name) { object v; return Parameters.TryGetValue (name, out v) ? (int)v : 0; }
		/// <summary>
		/// normalizedTime is always 1 and IsInTransition always false, as if every state had
		/// finished.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) { return new AnimatorStateInfo { nameHash = State == null ? 0 : StringToHash (State), normalizedTime = 1 }; }
		public bool IsInTransition (int layer) { return false; }
		public void SetIKPosition (AvatarIKGoal goal, Vector3 p) { }
		public void SetIKPositionWeight (AvatarIKGoal goal, float w) { }
		public void SetIKRotation (AvatarIKGoal goal, Quaternion r) { }
		public void SetIKRotationWeight (AvatarIKGoal goal, float w) { }
	}

	/// <summary>
	/// The copy constructor copies nothing, so fontSize starts at 0; Unity copies every setting.
	/// </summary>
	public class GUIStyle { public int fontSize; public GUIStyle () { } public GUIStyle (GUIStyle other) { } public static GUIStyle none { get { return new GUIStyle (); } } }
	public enum EventType { mouseDown = 0, mouseUp = 1, mouseDrag = 3, Repaint = 7, Layout = 8, Ignore = 11 }
	/// <summary>The GUI event being handled; the stand-in draws no GUI, so it is always a layout pass.</summary>
	public class Event
	{
		public EventType type = EventType.Layout;
		public Vector2 mousePosition;
		public static Event current = new Event ();
	}
	public class GUIContent { public string text; public GUIContent (string t) { text = t; } }
	/// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static bool Button (Rect r, string text) { return false; }
		public static bool Button (Rect r, string text, GUIStyle style) { return false; }
		public static bool Button (Rect r, Texture image, GUIStyle style) { return false; }
		public static void Label (Rect r, string text) { }
		public static void Label (Rect r, string text, GUIStyle style) { }
		public static void Box (Rect r, string text) { }
		public static void DrawTexture (Rect r, Texture t) { }
	}
}
