// Stand-in for the Unity engine's math types (Unity 3), with only the members the game uses.
// Left-handed, y up, z forward. Angles are in degrees.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);

		public float sqrMagnitude => x * x + y * y + z * z;

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		// Vectors shorter than 1e-5 normalize to zero, as in the engine.
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				if (m > 1e-5f)
				{
					return new Vector3(x / m, y / m, z / m);
				}
				return zero;
			}
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		// Angle in degrees between the two directions, 0..180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			float d = Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f);
			return (float)(Math.Acos(d) * 180.0 / Math.PI);
		}

		// t is clamped to 0..1.
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		// Approximate, as in the engine: equal when the squared distance is below 1e-10.
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude < 9.99999944e-11f;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		// Exact, as in the engine.
		public override bool Equals(object other)
		{
			if (!(other is Vector3))
			{
				return false;
			}
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		// Rotation of angle degrees about axis. A zero axis gives identity.
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n == Vector3.zero)
			{
				return identity;
			}
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Rotates z degrees about z, then x degrees about x, then y degrees about y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		// The same rotation, with the angles as a vector's x, y and z.
		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// Rotation whose z axis points along forward, keeping y up. A zero vector gives identity.
		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward == Vector3.zero)
			{
				return identity;
			}
			double yaw = Math.Atan2(forward.x, forward.z) * 180.0 / Math.PI;
			double pitch = Math.Atan2(-forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z)) * 180.0 / Math.PI;
			return Euler((float)pitch, (float)yaw, 0f);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		// Normalized linear blend along the shorter way. t is clamped to 0..1.
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			float sign = Dot(a, b) < 0f ? -1f : 1f;
			Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
			return Normalize(q);
		}

		// Spherical blend along the shorter way. t is clamped to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			double cos = Dot(a, b);
			float sign = 1f;
			if (cos < 0.0)
			{
				cos = -cos;
				sign = -1f;
			}
			if (cos > 0.9995)
			{
				return Lerp(a, b, t);
			}
			double angle = Math.Acos(cos);
			double sin = Math.Sin(angle);
			float wa = (float)(Math.Sin((1.0 - t) * angle) / sin);
			float wb = (float)(Math.Sin(t * angle) / sin) * sign;
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			if (m < 1e-6f)
			{
				return identity;
			}
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		// Euler angles in degrees, each in 0..360, such that Euler(e.x, e.y, e.z) gives this rotation.
		public Vector3 eulerAngles
		{
			get
			{
				double sinX = 2.0 * ((double)w * x - (double)y * z);
				double ex = Math.Asin(Math.Clamp(sinX, -1.0, 1.0));
				double ey, ez;
				// Looking straight up or down, y and z turn about the same axis; z is taken as 0.
				if (Math.Abs(sinX) > 0.9999995)
				{
					ey = Math.Atan2(-2.0 * ((double)x * z - (double)w * y), 1.0 - 2.0 * ((double)y * y + (double)z * z));
					ez = 0.0;
				}
				else
				{
					ey = Math.Atan2(2.0 * ((double)x * z + (double)w * y), 1.0 - 2.0 * ((double)x * x + (double)y * y));
					ez = Math.Atan2(2.0 * ((double)x * y + (double)w * z), 1.0 - 2.0 * ((double)x * x + (double)z * z));
				}
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
			set
			{
				this = Euler(value.x, value.y, value.z);
			}
		}

		static float Degrees(double radians)
		{
			double d = radians * 180.0 / Math.PI % 360.0;
			if (d < 0.0)
			{
				d += 360.0;
			}
			float f = (float)d;
			if (f >= 360f || f == 0f)
			{
				return 0f;
			}
			return f;
		}

		// Applies b first, then a.
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + q.y * tz - q.z * ty,
				v.y + q.w * ty + q.z * tx - q.x * tz,
				v.z + q.w * tz + q.x * ty - q.y * tx);
		}

		// Approximate, as in the engine: equal when the dot product is above 0.999999.
		public static bool operator ==(Quaternion a, Quaternion b)
		{
			return Dot(a, b) > 0.999999f;
		}

		public static bool operator !=(Quaternion a, Quaternion b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
			{
				return false;
			}
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1f;
		}

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
	}

	public struct Rect
	{
		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		// Setting a min edge keeps the max edge in place; setting a max edge changes the size.
		public float xMin
		{
			get { return x; }
			set { float max = x + width; x = value; width = max - value; }
		}

		public float xMax
		{
			get { return x + width; }
			set { width = value - x; }
		}

		public float yMin
		{
			get { return y; }
			set { float max = y + height; y = value; height = max - value; }
		}

		public float yMax
		{
			get { return y + height; }
			set { height = value - y; }
		}
	}

	public static class Mathf
	{
		public const float PI = 3.14159274f;

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		// Halves round to even, as in the engine.
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static float Tan(float f)
		{
			return (float)Math.Tan(f);
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		// t is clamped to 0..1.
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0f, 1f);
		}

		// Like Lerp, but goes the short way round between two angles in degrees.
		public static float LerpAngle(float a, float b, float t)
		{
			float d = b - a;
			d -= Floor(d / 360f) * 360f;
			if (d > 180f)
			{
				d -= 360f;
			}
			return a + d * Clamp(t, 0f, 1f);
		}
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();

		public static float value => (float)rng.NextDouble();

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do
				{
					p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
				}
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}

	public struct LayerMask
	{
		public int value { get; set; }

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int bits)
		{
			LayerMask mask = new LayerMask();
			mask.value = bits;
			return mask;
		}
	}

	public struct Ray
	{
		// The direction is stored normalized, as in the engine.
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
