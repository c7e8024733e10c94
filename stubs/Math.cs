// Stand-in for the Unity engine's math (namespace UnityEngine), only what the game's scripts call:
// degrees, left-handed axes, Euler angles applied z, then x, then y.
namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		/// <summary>
		/// The indexer is read-only and any index other than 0 or 1 gives z, unlike Unity, which
		/// has a setter and throws outside 0..2.
		/// </summary>
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Angle(Vector3 from, Vector3 to) {
			float d = from.magnitude * to.magnitude;
			return d < 1e-7f ? 0 : (float)System.Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1, 1)) * Mathf.Rad2Deg;
		}
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		static Quaternion Axis(float degrees, Vector3 a) {
			double h = degrees * Mathf.Deg2Rad / 2, s = System.Math.Sin(h);
			return new Quaternion((float)(a.x * s), (float)(a.y * s), (float)(a.z * s), (float)System.Math.Cos(h));
		}
		public static Quaternion Euler(float x, float y, float z) => Axis(y, Vector3.up) * Axis(x, Vector3.right) * Axis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
		static float Degrees(double radians) => (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360);
		public Vector3 eulerAngles => new Vector3(Degrees(System.Math.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(System.Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))), Degrees(System.Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static float Angle(Quaternion a, Quaternion b) => (float)System.Math.Acos(Mathf.Min(System.Math.Abs(Dot(a, b)), 1)) * 2 * Mathf.Rad2Deg;
		public static Quaternion LookRotation(Vector3 forward) {
			var f = forward.normalized;
			if (f.magnitude == 0) return identity;
			return Euler((float)System.Math.Asin(-f.y) * Mathf.Rad2Deg, (float)System.Math.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
		}
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
			float angle = Angle(from, to);
			if (angle <= maxDegreesDelta) return to;
			// Spherical interpolation over the shorter arc, the given share of the angle.
			float t = maxDegreesDelta / angle, sign = Dot(from, to) < 0 ? -1 : 1;
			double half = angle * Mathf.Deg2Rad / 2, a = System.Math.Sin((1 - t) * half) / System.Math.Sin(half), b = sign * System.Math.Sin(t * half) / System.Math.Sin(half);
			return new Quaternion((float)(from.x * a + to.x * b), (float)(from.y * a + to.y * b), (float)(from.z * a + to.z * b), (float)(from.w * a + to.w * b));
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0);
	}

	public static class Mathf {
		public const float Deg2Rad = (float)(System.Math.PI / 180), Rad2Deg = (float)(180 / System.Math.PI);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float MoveTowards(float current, float target, float maxDelta) =>
			System.Math.Abs(target - current) <= maxDelta ? target : current + System.Math.Sign(target - current) * maxDelta;
	}

	public static class Random {
		static System.Random generator = new System.Random();
		/// <summary>
		/// A given seed yields a different sequence than Unity's own generator would.
		/// </summary>
		public static int seed { set { generator = new System.Random(value); } }
		public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
		public static float Range(float min, float max) => min + generator.Next((1 << 24) + 1) / (float)(1 << 24) * (max - min);
	}
}
