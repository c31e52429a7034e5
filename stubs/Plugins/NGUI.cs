// Small working replacement of the NGUI 3.x widgets, tweens and helpers that the game calls.
// Nothing is drawn: widgets hold their state, tweens animate their value over frames and report
// when they finish, and UICamera.Click plays a touch on a button as NGUI's camera sends it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A call that a widget makes. As NGUI serializes it, one made from a behaviour's method
/// (or with arguments, such as the clicked button) is that target, method and arguments, so a copy
/// of the object calls the copy's behaviour; any other callback is kept as it is.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback ();
	public MonoBehaviour target;
	public string methodName;
	public UnityEngine.Object[] arguments = new UnityEngine.Object[0];
	[NonSerialized] Callback callback;
	public bool oneShot;
	public EventDelegate (Callback call)
	{
		if (call != null && call.Target is MonoBehaviour) { target = (MonoBehaviour)call.Target; methodName = call.Method.Name; }
		else callback = call;
	}
	public EventDelegate (MonoBehaviour target, string methodName, params UnityEngine.Object[] arguments)
	{
		this.target = target;
		this.methodName = methodName;
		this.arguments = arguments;
	}
	public void Execute ()
	{
		if (target == null) { if (callback != null) callback (); return; }
		Type[] types = arguments.Select (a => a.GetType ()).ToArray ();
		target.GetType ().GetMethod (methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, types, null)
			.Invoke (target, arguments);
	}
	public static void Set (List<EventDelegate> list, Callback call) { list.Clear (); list.Add (new EventDelegate (call)); }
	public static void Add (List<EventDelegate> list, Callback call) { list.Add (new EventDelegate (call)); }
	public static void Add (List<EventDelegate> list, Callback call, bool oneShot) { list.Add (new EventDelegate (call) { oneShot = oneShot }); }
	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray ()) {
			d.Execute ();
			if (d.oneShot) list.Remove (d);
		}
	}
}

/// <summary>An NGUI element; parent is the nearest element above it.</summary>
public class UIRect : MonoBehaviour
{
	public UIRect parent {
		get {
			for (Transform t = transform.parent; t != null; t = t.parent) {
				UIRect r = t.GetComponent<UIRect> ();
				if (r != null) return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100, height = 100, depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && color.a > 0.001f; } }
	public virtual Texture mainTexture { get; set; }
	public virtual Material material { get; set; }
	/// <summary>
	/// MakePixelPerfect, ResizeCollider and MarkAsChanged do nothing in this stub; in NGUI they
	/// size the widget to its sprite or texture, fit its box collider, and flag it for redraw.
	/// </summary>
	public void MakePixelPerfect () { }
	public void ResizeCollider () { }
	public void MarkAsChanged () { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public bool applyGradient;
	public Color gradientTop = Color.white, gradientBottom = Color.white, effectColor = Color.black;
	public int fontSize = 20;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1;
}

public class UITexture : UIWidget { }

public class UIPanel : UIRect
{
	public float alpha = 1;
	public int depth;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
}

/// <summary>Listens to the touch messages that UICamera sends to its object.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);
	public delegate void BoolDelegate (GameObject go, bool state);
	public delegate void VectorDelegate (GameObject go, Vector2 delta);
	public object parameter;
	public VoidDelegate onClick, onDoubleClick, onSubmit;
	public BoolDelegate onPress, onHover, onSelect;
	public VectorDelegate onDrag;

	void OnClick () { if (onClick != null) onClick (gameObject); }
	void OnDoubleClick () { if (onDoubleClick != null) onDoubleClick (gameObject); }
	void OnPress (bool isPressed) { if (onPress != null) onPress (gameObject, isPressed); }
	void OnDrag (Vector2 delta) { if (onDrag != null) onDrag (gameObject, delta); }

	public static UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener> ();
		return listener ?? go.AddComponent<UIEventListener> ();
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate> ();
	public string normalSprite = "", hoverSprite = "", pressedSprite = "", disabledSprite = "";
	public Color defaultColor = Color.white, hover = Color.white, pressed = Color.gray, disabledColor = Color.gray;
	public GameObject tweenTarget;
	bool _isEnabled = true;

	/// <summary>A disabled button takes no clicks (NGUI turns its collider off).</summary>
	public bool isEnabled {
		get { Collider c = GetComponent<Collider> (); return enabled && _isEnabled && (c == null || c.enabled); }
		set {
			_isEnabled = value;
			Collider c = GetComponent<Collider> ();
			if (c != null) c.enabled = value;
		}
	}

	void OnClick () { if (isEnabled) EventDelegate.Execute (onClick); }
}

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate> ();
	public int numberOfSteps;
	float _value = 1;
	public float value {
		get { return numberOfSteps > 1 ? Mathf.Round (_value * (numberOfSteps - 1)) / (numberOfSteps - 1) : _value; }
		set {
			float v = Mathf.Clamp01 (value);
			if (v == _value) return;
			_value = v;
			EventDelegate.Execute (onChange);
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate> ();
	public int group;
	bool _value;
	public bool value {
		get { return _value; }
		set { if (value == _value) return; _value = value; EventDelegate.Execute (onChange); }
	}
	/// <summary>
	/// A toggle with a group only turns itself on here; NGUI also turns off the other toggles of
	/// the same group.
	/// </summary>
	void OnClick () { value = group == 0 ? !value : true; }
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string> ();
	public List<EventDelegate> onChange = new List<EventDelegate> ();
	string _value;
	public string value {
		get { return _value; }
		set { if (value == _value) return; _value = value; EventDelegate.Execute (onChange); }
	}
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate> ();
	public List<EventDelegate> onSubmit = new List<EventDelegate> ();
	public UILabel label;
	public int characterLimit;
	string _value = "";
	public string value {
		get { return _value; }
		set {
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring (0, characterLimit);
			if (value == _value) return;
			_value = value;
			if (label != null) label.text = value;
			EventDelegate.Execute (onChange);
		}
	}
	public void Submit () { EventDelegate.Execute (onSubmit); }
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification ();
	public Movement movement;
	public OnDragNotification onMomentumMove, onDragStarted, onDragFinished;
	public Vector2 DragAmount { get; private set; }
	/// <summary>
	/// SetDragAmount and ResetPosition only record the amount here, and MoveRelative only shifts
	/// the transform; NGUI moves the view's content and its panel's clip offset.
	/// </summary>
	public void SetDragAmount (float x, float y, bool updateScrollbars) { DragAmount = new Vector2 (x, y); }
	public void MoveRelative (Vector3 relative) { transform.localPosition += relative; }
	public void ResetPosition () { DragAmount = Vector2.zero; }
	/// <summary>
	/// Releasing calls onMomentumMove once here, while NGUI calls it each frame the view coasts
	/// after a drag; onDragStarted and onDragFinished are never raised in this stub.
	/// </summary>
	public void Press (bool pressed) { if (!pressed && onMomentumMove != null) onMomentumMove (); }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200, cellHeight = 200;
	public bool repositionNow;
	/// <summary>Lays the active children out in a row, in their order.</summary>
	public void Reposition ()
	{
		int i = 0;
		// Each active child goes into one row along x, in child order; NGUI's grid can also lay
		// out vertically, wrap at maxPerLine and sort its children.
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3 (cellWidth * i++, 0, 0);
	}
	public void ConstrainWithinPanel () { }
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject { get; private set; }
	/// <summary>
	/// Recenter picks the first child and CenterOn only records its target; NGUI picks the child
	/// nearest the panel's centre and springs the scroll view to it.
	/// </summary>
	public void Recenter () { if (transform.childCount > 0) centeredObject = transform.GetChild (0).gameObject; }
	public void CenterOn (Transform target) { centeredObject = target.gameObject; }
}

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static bool isOverUI { get { return hoveredObject != null; } }

	/// <summary>A touch that presses and releases on the object, as NGUI's camera reports it. A
	/// disabled button has its collider off, so the touch misses it.</summary>
	public static void Click (GameObject go)
	{
		UIButton button = go.GetComponent<UIButton> ();
		if (button != null && !button.isEnabled) return;
		hoveredObject = go;
		go.SendMessage ("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage ("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
		hoveredObject = null;
	}
}

/// <summary>Animates from its start to its end value over duration seconds, forward or back.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1, delay;
	public List<EventDelegate> onFinished = new List<EventDelegate> ();
	public float tweenFactor;
	int direction = 1;
	float started = -1;

	protected abstract void OnUpdate (float factor);

	void Update ()
	{
		if (started < 0) started = Time.time;
		if (Time.time < started + delay) return;
		// The factor moves linearly and the tween plays once; NGUI's tweens also apply an
		// animation curve and can loop or ping-pong by their style.
		tweenFactor = duration <= 0 ? (direction > 0 ? 1 : 0) : Mathf.Clamp01 (tweenFactor + direction * Time.deltaTime / duration);
		OnUpdate (tweenFactor);
		if ((direction > 0 && tweenFactor >= 1) || (direction < 0 && tweenFactor <= 0)) {
			enabled = false;
			EventDelegate.Execute (onFinished);
		}
	}

	public void Sample (float factor) { tweenFactor = factor; OnUpdate (factor); }
	public void Play (bool forward)
	{
		direction = forward ? 1 : -1;
		started = -1;
		enabled = true;
		if (duration <= 0) Update ();
	}
	public void PlayForward () { Play (true); }
	public void PlayReverse () { Play (false); }
	public void Toggle () { Play (direction < 0); }
	public void ResetToBeginning () { Sample (direction > 0 ? 0 : 1); }
	public void SetOnFinished (EventDelegate.Callback del) { EventDelegate.Set (onFinished, del); }

	protected static T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T> () ?? go.AddComponent<T> ();
		tween.duration = duration;
		tween.delay = 0;
		tween.tweenFactor = 0;
		tween.direction = 1;
		tween.started = -1;
		tween.enabled = true;
		return tween;
	}

	protected void Finish () { if (duration <= 0) Update (); }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public bool worldSpace;
	protected override void OnUpdate (float f)
	{
		if (worldSpace) transform.position = Vector3.Lerp (from, to, f);
		else transform.localPosition = Vector3.Lerp (from, to, f);
	}
	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos) { return Begin (go, duration, pos, false); }
	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		var t = Begin<TweenPosition> (go, duration);
		t.worldSpace = worldSpace;
		t.from = worldSpace ? go.transform.position : go.transform.localPosition;
		t.to = pos;
		t.Finish ();
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate (float f) { transform.localScale = Vector3.Lerp (from, to, f); }
	public static TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		var t = Begin<TweenScale> (go, duration);
		t.from = go.transform.localScale;
		t.to = scale;
		t.Finish ();
		return t;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate (float f) { transform.localRotation = Quaternion.Slerp (Quaternion.Euler (from), Quaternion.Euler (to), f); }
	public static TweenRotation Begin (GameObject go, float duration, Quaternion rot)
	{
		var t = Begin<TweenRotation> (go, duration);
		t.from = go.transform.localEulerAngles;
		t.to = rot.eulerAngles;
		t.Finish ();
		return t;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1, to = 1;
	protected override void OnUpdate (float f)
	{
		UIWidget w = GetComponent<UIWidget> ();
		if (w != null) w.alpha = Mathf.Lerp (from, to, f);
		UIPanel p = GetComponent<UIPanel> ();
		if (p != null) p.alpha = Mathf.Lerp (from, to, f);
	}
	public static TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		var t = Begin<TweenAlpha> (go, duration);
		UIWidget w = go.GetComponent<UIWidget> ();
		t.from = w != null ? w.alpha : 1;
		t.to = alpha;
		t.Finish ();
		return t;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	protected override void OnUpdate (float f) { UIWidget w = GetComponent<UIWidget> (); if (w != null) w.color = Color.Lerp (from, to, f); }
	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		var t = Begin<TweenColor> (go, duration);
		UIWidget w = go.GetComponent<UIWidget> ();
		t.from = w != null ? w.color : Color.white;
		t.to = color;
		t.Finish ();
		return t;
	}
}

/// <summary>Shows a label's text; the stand-in shows it whole at once.</summary>
public class TypewriterEffect : MonoBehaviour
{
	public bool isActive { get; private set; }
	/// <summary>
	/// isActive stays true until Finish is called; in NGUI it turns false by itself once the whole
	/// text is shown.
	/// </summary>
	public void ResetToBeginning () { isActive = true; }
	public void Finish () { isActive = false; }
}

public static class NGUITools
{
	public static float soundVolume = 1;
	public static void SetActive (GameObject go, bool state) { if (go != null) go.SetActive (state); }
	public static bool GetActive (GameObject go) { return go != null && go.activeInHierarchy; }
	public static GameObject AddChild (GameObject parent)
	{
		var go = new GameObject ("GameObject");
		// The new object is only parented here; NGUI's AddChild also gives it the parent's layer
		// and resets its local position, rotation and scale.
		go.transform.parent = parent.transform;
		return go;
	}
	/// <summary>
	/// Plays nothing and returns null; NGUI plays the clip through an AudioSource and returns that
	/// source.
	/// </summary>
	public static AudioSource PlaySound (AudioClip clip) { return null; }
}

/// <summary>Localized strings by key, read from the "Localization" text asset (CSV: KEY, then a
/// column per language); a missing key is its own text, as in NGUI.</summary>
public static class Localization
{
	static Dictionary<string, Dictionary<string, string>> languages;
	public static string language = "English";
	public static void Set (string lang, Dictionary<string, string> dictionary) { Load (); languages [lang] = dictionary; }
	public static string Get (string key)
	{
		Load ();
		Dictionary<string, string> d;
		string v;
		return languages.TryGetValue (language, out d) && d.TryGetValue (key, out v) ? v : key;
	}

	static void Load ()
	{
		if (languages != null) return;
		languages = new Dictionary<string, Dictionary<string, string>> ();
		var asset = Resources.Load ("Localization") as TextAsset;
		if (asset == null) return;
		string[] lines = asset.text.Split (new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		List<string> header = Fields (lines [0]);
		for (int i = 1; i < header.Count; i++) languages [header [i]] = new Dictionary<string, string> ();
		foreach (string line in lines.Skip (1)) {
			List<string> f = Fields (line);
			for (int i = 1; i < header.Count && i < f.Count; i++) languages [header [i]] [f [0]] = f [i];
		}
	}

	/// <summary>The fields of a CSV line; a quoted field may hold commas.</summary>
	static List<string> Fields (string line)
	{
		var fields = new List<string> ();
		var current = new System.Text.StringBuilder ();
		bool quoted = false;
		foreach (char c in line.TrimEnd ('\r')) {
			if (c == '"') quoted = !quoted;
			else if (c == ',' && !quoted) { fields.Add (current.ToString ()); current.Clear (); }
			else current.Append (c);
		}
		fields.Add (current.ToString ());
		return fields;
	}
	public static bool Exists (string key) { Dictionary<string, string> d; return languages.TryGetValue (language, out d) && d.ContainsKey (key); }
}

/// <summary>JSON to Hashtable / ArrayList / double / string / bool, as NGUI's decoder gives it;
/// the parsing is LitJson's. Null when the text is not JSON.</summary>
public static class NGUIJson
{
	public static object jsonDecode (string json)
	{
		try {
			return Convert (LitJson.JsonMapper.ToObject (json));
		} catch (Exception) {
			return null;
		}
	}

	static object Convert (LitJson.JsonData d)
	{
		if (d == null) return null;
		if (d.IsObject) {
			var h = new Hashtable ();
			foreach (string key in d.Keys) h [key] = Convert (d [key]);
			return h;
		}
		if (d.IsArray) {
			var a = new ArrayList ();
			for (int i = 0; i < d.Count; i++) a.Add (Convert (d [i]));
			return a;
		}
		if (d.IsString) return (string)d;
		if (d.IsBoolean) return (bool)d;
		if (d.IsInt) return (double)(int)d;
		if (d.IsLong) return (double)(long)d;
		if (d.IsDouble) return (double)d;
		return null;
	}
}
