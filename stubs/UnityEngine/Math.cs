// Stand-in for the engine's (UnityEngine) math types: Vector2, Vector3, Vector4, Quaternion,
// Matrix4x4, Mathf, Color, Rect, Ray and Random. Left-handed, y up, z forward, angles in degrees.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 one => new Vector2(1f, 1f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

		public static bool operator ==(Vector2 a, Vector2 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y;
			return dx * dx + dy * dy < 1e-10f;
		}

		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 back => new Vector3(0f, 0f, -1f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

		public static Vector3 Cross(Vector3 a, Vector3 b) =>
			new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		public static float Angle(Vector3 from, Vector3 to)
		{
			float den = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (den < 1e-15f)
				return 0f;
			return Mathf.Acos(Mathf.Clamp(Dot(from, to) / den, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		// Direction turns along the great circle, length goes linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float la = a.magnitude, lb = b.magnitude;
			if (la < 1e-5f || lb < 1e-5f)
				return Lerp(a, b, t);
			Vector3 da = a / la, db = b / lb;
			float angle = Angle(da, db);
			if (angle < 1e-3f)
				return Lerp(a, b, t);
			Vector3 axis = Cross(da, db);
			if (axis.sqrMagnitude < 1e-10f)
				axis = Cross(da, Math.Abs(da.x) < 0.9f ? right : up);
			Vector3 dir = Quaternion.AngleAxis(angle * t, axis) * da;
			return dir * (la + (lb - la) * t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 diff = target - current;
			float dist = diff.magnitude;
			if (dist <= maxDistanceDelta || dist == 0f)
				return target;
			return current + diff / dist * maxDistanceDelta;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object other) =>
			other is Vector3 v && x == v.x && y == v.y && z == v.z;

		public override int GetHashCode() => HashCode.Combine(x, y, z);

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public override bool Equals(object other) =>
			other is Vector4 v && x == v.x && y == v.y && z == v.z && w == v.w;

		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0f)
				return identity;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Applies z (roll), then x (pitch), then y (yaw), all about fixed axes.
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 r = this * Vector3.right, u = this * Vector3.up, f = this * Vector3.forward;
				// Matrix entries: m02 = f.x, m12 = f.y, m22 = f.z, m10 = r.y, m11 = u.y, m00 = r.x, m20 = r.z.
				float ex = Mathf.Asin(Mathf.Clamp(-f.y, -1f, 1f));
				float ey, ez;
				if (Math.Abs(f.y) < 0.999999f)
				{
					ey = Mathf.Atan2(f.x, f.z);
					ez = Mathf.Atan2(r.y, u.y);
				}
				else
				{
					ey = Mathf.Atan2(-r.z, r.x);
					ez = 0f;
				}
				return new Vector3(Wrap360(ex * Mathf.Rad2Deg), Wrap360(ey * Mathf.Rad2Deg), Wrap360(ez * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}

		static float Wrap360(float a)
		{
			a %= 360f;
			if (a < 0f)
				a += 360f;
			return a >= 360f ? 0f : a;
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return dot > 1f - 1e-6f ? 0f : Mathf.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f)
				return identity;
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(a, Math.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward returns identity without a message. The engine also returns identity
			// but logs that the look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0f)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			if (r.sqrMagnitude == 0f)
				return FromToRotation(Vector3.forward, f);
			return FromBasis(r, Vector3.Cross(f, r), f);
		}

		// Rotation whose matrix has the columns r, u, f (orthonormal).
		static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float s = Dot(a, b) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(
				a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t,
				a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float dot = Dot(a, b);
			float s = dot < 0f ? -1f : 1f;
			dot = Math.Abs(dot);
			if (dot > 0.9995f)
				return Lerp(a, b, t);
			double theta = Math.Acos(dot), sin = Math.Sin(theta);
			float wa = (float)(Math.Sin((1 - t) * theta) / sin);
			float wb = s * (float)(Math.Sin(t * theta) / sin);
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1f - 1e-6f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

		public override bool Equals(object other) =>
			other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;

		public override int GetHashCode() => HashCode.Combine(x, y, z, w);

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}

	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = default;
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		float Get(int row, int col)
		{
			switch (row * 4 + col)
			{
				case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
				case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
				case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
				case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
			}
		}

		void Set(int row, int col, float v)
		{
			switch (row * 4 + col)
			{
				case 0: m00 = v; break; case 1: m01 = v; break; case 2: m02 = v; break; case 3: m03 = v; break;
				case 4: m10 = v; break; case 5: m11 = v; break; case 6: m12 = v; break; case 7: m13 = v; break;
				case 8: m20 = v; break; case 9: m21 = v; break; case 10: m22 = v; break; case 11: m23 = v; break;
				case 12: m30 = v; break; case 13: m31 = v; break; case 14: m32 = v; break; default: m33 = v; break;
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * Vector3.right * s.x, u = q * Vector3.up * s.y, f = q * Vector3.forward * s.z;
			Matrix4x4 m = identity;
			m.m00 = r.x; m.m01 = u.x; m.m02 = f.x; m.m03 = pos.x;
			m.m10 = r.y; m.m11 = u.y; m.m12 = f.y; m.m13 = pos.y;
			m.m20 = r.z; m.m21 = u.z; m.m22 = f.z; m.m23 = pos.z;
			return m;
		}

		// Gauss-Jordan elimination with partial pivoting; a singular matrix gives all zeros.
		public Matrix4x4 inverse
		{
			get
			{
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						a[r, c] = Get(r, c);
					a[r, r + 4] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs(a[r, c]) > Math.Abs(a[p, c]))
							p = r;
					if (a[p, c] == 0.0)
						return default;
					for (int k = 0; k < 8; k++)
						(a[c, k], a[p, k]) = (a[p, k], a[c, k]);
					double d = a[c, c];
					for (int k = 0; k < 8; k++)
						a[c, k] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == c)
							continue;
						double f = a[r, c];
						for (int k = 0; k < 8; k++)
							a[r, k] -= f * a[c, k];
					}
				}
				Matrix4x4 m = default;
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						m.Set(r, c, (float)a[r, c + 4]);
				return m;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = default;
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
						sum += a.Get(r, k) * b.Get(k, c);
					m.Set(r, c, sum);
				}
			return m;
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float w = 1f / (m30 * p.x + m31 * p.y + m32 * p.z + m33);
			return MultiplyPoint3x4(p) * w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);

		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			m00 * v.x + m01 * v.y + m02 * v.z,
			m10 * v.x + m11 * v.y + m12 * v.z,
			m20 * v.x + m21 * v.y + m22 * v.z);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;

		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Sign(float f) => f >= 0f ? 1f : -1f;

		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta)
				return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Asin(float f) => (float)Math.Asin(f);
		public static float Acos(float f) => (float)Math.Acos(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);

		public static int FloorToInt(float f) => (int)Math.Floor(f);
		// Like the engine, halves round to the even neighbour.
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color cyan => new Color(0f, 1f, 1f, 1f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}

		// Like the engine, compared as a 4-vector with a small tolerance.
		public static bool operator ==(Color x, Color y)
		{
			float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
			return dr * dr + dg * dg + db * db + da * da < 1e-10f;
		}

		public static bool operator !=(Color x, Color y) => !(x == y);

		public override bool Equals(object other) =>
			other is Color c && r == c.r && g == c.g && b == c.b && a == c.a;

		public override int GetHashCode() => HashCode.Combine(r, g, b, a);

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x; this.y = y; this.width = width; this.height = height;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>
		/// A seed only restarts System.Random, so a seeded run gives a different sequence from the
		/// one the engine gives for the same seed.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }

		// 0..1, both ends included.
		public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
