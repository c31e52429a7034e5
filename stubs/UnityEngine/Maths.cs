// Stand-in for Unity's maths types (Vector2/3/4, Quaternion, Mathf, Color, Rect, Random): real maths.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public static Vector2 one { get { return new Vector2 (1, 1); } }
		public float magnitude { get { return Mathf.Sqrt (x * x + y * y); } }
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static float Distance (Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3 (float x, float y) { this.x = x; this.y = y; this.z = 0; }
		public float this [int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 left { get { return new Vector3 (-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }
		public float magnitude { get { return Mathf.Sqrt (x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize (this); } }
		public void Normalize () { this = Normalize (this); }
		public void Set (float nx, float ny, float nz) { x = nx; y = ny; z = nz; }
		public static Vector3 Normalize (Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		/// <summary>
		/// Vector3 equality accepts a squared difference below 1e-9 here; Unity's threshold is
		/// 1e-10, so vectors up to about 3.2e-5 apart count as equal here, where Unity allows only
		/// about 1e-5.
		/// </summary>
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-9f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () << 2 ^ z.GetHashCode () >> 2; }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01 (t); return a + (b - a) * t; }
		/// <summary>
		/// This is a straight Lerp; Unity's Vector3.Slerp turns the direction along an arc and
		/// blends the length. For example, right to up at t = 0.5 gives (0.5, 0.5, 0) here, of
		/// length 0.71, where Unity gives a vector of length 1 at 45 degrees.
		/// </summary>
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t) { return Lerp (a, b, t); }
		public static Vector3 Project (Vector3 v, Vector3 n) { float d = Dot (n, n); return d < 1e-9f ? zero : n * (Dot (v, n) / d); }
		public static Vector3 ClampMagnitude (Vector3 v, float max) { return v.magnitude > max ? v.normalized * max : v; }
		public static Vector3 Max (Vector3 a, Vector3 b) { return new Vector3 (Math.Max (a.x, b.x), Math.Max (a.y, b.y), Math.Max (a.z, b.z)); }
		public static Vector3 Min (Vector3 a, Vector3 b) { return new Vector3 (Math.Min (a.x, b.x), Math.Min (a.y, b.y), Math.Min (a.z, b.z)); }
		public static float Angle (Vector3 a, Vector3 b)
		{
			float d = a.magnitude * b.magnitude;
			return d < 1e-9f ? 0 : Mathf.Acos (Mathf.Clamp (Dot (a, b) / d, -1, 1)) * Mathf.Rad2Deg;
		}
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return (m <= maxDelta || m < 1e-9f) ? target : current + d / m * maxDelta;
		}
		public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
		{
			Vector3 r;
			r.x = Mathf.SmoothDamp (current.x, target.x, ref velocity.x, smoothTime);
			r.y = Mathf.SmoothDamp (current.y, target.y, ref velocity.y, smoothTime);
			r.z = Mathf.SmoothDamp (current.z, target.z, ref velocity.z, smoothTime);
			return r;
		}
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}

		public static bool operator == (Quaternion a, Quaternion b) { return Mathf.Abs (Dot (a, b)) > 0.999999f; }
		public static bool operator != (Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals (object o) { return o is Quaternion && this == (Quaternion)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode () ^ w.GetHashCode (); }
		public static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin (h);
			return new Quaternion (axis.x * s, axis.y * s, axis.z * s, Mathf.Cos (h));
		}

		/// <summary>Unity's order: z, then x, then y.</summary>
		public static Quaternion Euler (float ex, float ey, float ez)
		{
			return AngleAxis (ey, Vector3.up) * AngleAxis (ex, Vector3.right) * AngleAxis (ez, Vector3.forward);
		}
		public static Quaternion Euler (Vector3 e) { return Euler (e.x, e.y, e.z); }
		public static Quaternion EulerAngles (Vector3 radians) { return Euler (radians * Mathf.Rad2Deg); }
		public static Quaternion EulerAngles (float x, float y, float z) { return EulerAngles (new Vector3 (x, y, z)); }

		public Vector3 eulerAngles {
			get {
				float sinx = 2 * (w * x - y * z);
				float ex = Math.Abs (sinx) >= 1 ? 90 * Math.Sign (sinx) : Mathf.Asin (sinx) * Mathf.Rad2Deg;
				float ey = Mathf.Atan2 (2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
				float ez = Mathf.Atan2 (2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
				return new Vector3 (Mathf.Repeat (ex, 360), Mathf.Repeat (ey, 360), Mathf.Repeat (ez, 360));
			}
			set { this = Euler (value); }
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float d = Dot (a, b);
			if (d < 0) { b = new Quaternion (-b.x, -b.y, -b.z, -b.w); d = -d; }
			if (d > 0.9995f) return Lerp (a, b, t);
			float th = Mathf.Acos (d), s = Mathf.Sin (th);
			float wa = Mathf.Sin ((1 - t) * th) / s, wb = Mathf.Sin (t * th) / s;
			return new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			if (Dot (a, b) < 0) b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			Quaternion r = new Quaternion (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			float m = Mathf.Sqrt (Dot (r, r));
			return new Quaternion (r.x / m, r.y / m, r.z / m, r.w / m);
		}

		public static Quaternion FromToRotation (Vector3 from, Vector3 to)
		{
			Vector3 axis = Vector3.Cross (from, to);
			float angle = Vector3.Angle (from, to);
			if (axis.sqrMagnitude < 1e-12f) axis = Math.Abs (from.x) < 0.9f ? Vector3.Cross (from, Vector3.right) : Vector3.Cross (from, Vector3.up);
			return AngleAxis (angle, axis);
		}

		public static Quaternion LookRotation (Vector3 forward, Vector3 up)
		{
			forward = forward.normalized;
			if (forward.sqrMagnitude < 1e-9f) return identity;
			Vector3 right = Vector3.Cross (up, forward).normalized;
			if (right.sqrMagnitude < 1e-9f) return FromToRotation (Vector3.forward, forward);
			up = Vector3.Cross (forward, right);
			float m00 = right.x, m11 = up.y, m22 = forward.z, tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0) {
				float s = Mathf.Sqrt (tr + 1) * 2;
				q = new Quaternion ((up.z - forward.y) / s, (forward.x - right.z) / s, (right.y - up.x) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = Mathf.Sqrt (1 + m00 - m11 - m22) * 2;
				q = new Quaternion (0.25f * s, (up.x + right.y) / s, (forward.x + right.z) / s, (up.z - forward.y) / s);
			} else if (m11 > m22) {
				float s = Mathf.Sqrt (1 + m11 - m00 - m22) * 2;
				q = new Quaternion ((up.x + right.y) / s, 0.25f * s, (forward.y + up.z) / s, (forward.x - right.z) / s);
			} else {
				float s = Mathf.Sqrt (1 + m22 - m00 - m11) * 2;
				q = new Quaternion ((forward.x + right.z) / s, (forward.y + up.z) / s, 0.25f * s, (right.y - up.x) / s);
			}
			return q;
		}
		public static Quaternion LookRotation (Vector3 forward) { return LookRotation (forward, Vector3.up); }
		public void ToAngleAxis (out float angle, out Vector3 axis)
		{
			Quaternion q = w < 0 ? new Quaternion (-x, -y, -z, -w) : this;
			angle = 2 * Mathf.Acos (Mathf.Clamp (q.w, -1, 1)) * Mathf.Rad2Deg;
			float s = Mathf.Sqrt (1 - q.w * q.w);
			axis = s < 1e-5f ? Vector3.right : new Vector3 (q.x / s, q.y / s, q.z / s);
		}
		public static float Angle (Quaternion a, Quaternion b) { return Mathf.Acos (Mathf.Min (Mathf.Abs (Dot (a, b)), 1)) * 2 * Mathf.Rad2Deg; }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Epsilon = float.Epsilon;
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Asin (float f) { return (float)Math.Asin (f); }
		public static float Acos (float f) { return (float)Math.Acos (f); }
		public static float Atan (float f) { return (float)Math.Atan (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int f) { return Math.Abs (f); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Exp (float f) { return (float)Math.Exp (f); }
		public static float Log (float f) { return (float)Math.Log (f); }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Sign (float f) { return f >= 0 ? 1 : -1; }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static float Ceil (float f) { return (float)Math.Ceiling (f); }
		public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01 (float v) { return Clamp (v, 0, 1); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
		public static float LerpAngle (float a, float b, float t) { float d = Repeat (b - a, 360); if (d > 180) d -= 360; return a + d * Clamp01 (t); }
		public static float InverseLerp (float a, float b, float v) { return a == b ? 0 : Clamp01 ((v - a) / (b - a)); }
		public static float MoveTowards (float c, float t, float d) { return Math.Abs (t - c) <= d ? t : c + Sign (t - c) * d; }
		public static float Repeat (float t, float length) { return t - Floor (t / length) * length; }
		public static float PingPong (float t, float length) { t = Repeat (t, length * 2); return length - Math.Abs (t - length); }
		/// <summary>
		/// Near zero the stub treats any two values within 1e-5 as equal; Unity's floor is eight
		/// times float.Epsilon. For example, Approximately(0, 0.000001f) is true here and false in
		/// Unity.
		/// </summary>
		public static bool Approximately (float a, float b) { return Math.Abs (b - a) < Math.Max (1e-6f * Math.Max (Math.Abs (a), Math.Abs (b)), 1e-5f); }
		public static float DeltaAngle (float c, float t) { float d = Repeat (t - c, 360); return d > 180 ? d - 360 : d; }
		public static float SmoothDamp (float current, float target, ref float velocity, float smoothTime)
		{
			return SmoothDamp (current, target, ref velocity, smoothTime, Infinity, Time.deltaTime);
		}
		public static float SmoothDamp (float current, float target, ref float velocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max (0.0001f, smoothTime);
			float omega = 2f / smoothTime, x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = Clamp (current - target, -maxSpeed * smoothTime, maxSpeed * smoothTime);
			float temp = (velocity + omega * change) * deltaTime;
			velocity = (velocity - omega * temp) * exp;
			float result = current - change + (change + temp) * exp;
			if ((target - current > 0) == (result > target)) { result = target; velocity = 0; }
			return result;
		}
		public static float SmoothDampAngle (float current, float target, ref float velocity, float smoothTime)
		{
			return SmoothDamp (current, current + DeltaAngle (current, target), ref velocity, smoothTime);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color (float r, float g, float b) : this (r, g, b, 1) { }
		public static Color white { get { return new Color (1, 1, 1); } }
		public static Color black { get { return new Color (0, 0, 0); } }
		public static Color gray { get { return new Color (0.5f, 0.5f, 0.5f); } }
		public static Color grey { get { return gray; } }
		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color blue { get { return new Color (0, 0, 1); } }
		public static Color yellow { get { return new Color (1, 0.92f, 0.016f); } }
		public static Color clear { get { return new Color (0, 0, 0, 0); } }
		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		/// <summary>
		/// Colors compare exactly here; Unity compares them as Vector4 values with a small
		/// tolerance, so two colors that differ only by float rounding are equal in Unity but not
		/// here.
		/// </summary>
		public static bool operator == (Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator != (Color a, Color b) { return !(a == b); }
		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color (Color32 c) { return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains (Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public static bool operator == (Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator != (Rect a, Rect b) { return !(a == b); }
		public override bool Equals (object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ width.GetHashCode (); }
		public bool Contains (Vector3 p) { return Contains ((Vector2)p); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint (float d) { return origin + direction * d; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds (Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains (Vector3 p) { Vector3 d = p - center; return Math.Abs (d.x) <= extents.x && Math.Abs (d.y) <= extents.y && Math.Abs (d.z) <= extents.z; }
	}

	/// <summary>Unity's random numbers; the stand-in seeds it with Random.seed.</summary>
	public static class Random
	{
		static System.Random rng = new System.Random ();
		static int _seed;
		/// <summary>
		/// A seed gives System.Random's sequence, so the numbers differ from the ones Unity
		/// produces for the same seed. The getter returns 0 until a seed is set.
		/// </summary>
		public static int seed { get { return _seed; } set { _seed = value; rng = new System.Random (value); } }
		/// <summary>
		/// NextDouble never returns 1, so value is in [0, 1) here; Unity's Random.value can also
		/// return 1.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble (); } }
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }
		/// <summary>
		/// The max is never reached here; Unity documents the float Range as inclusive of both
		/// ends.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }
		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do { v = new Vector3 (Range (-1f, 1f), Range (-1f, 1f), Range (-1f, 1f)); } while (v.sqrMagnitude > 1);
				return v;
			}
		}
		/// <summary>
		/// Dropping z from a point in the unit ball clusters points toward the middle, so this is
		/// not uniform over the disc as Unity's insideUnitCircle is. A point lies within radius 0.5
		/// with chance about 0.35 here, against 0.25 for a uniform disc.
		/// </summary>
		public static Vector2 insideUnitCircle { get { Vector3 v = insideUnitSphere; return new Vector2 (v.x, v.y); } }
	}
}
