// Stand-in for Unity 4's maths types (UnityEngine): vectors, rotations, matrices, rectangles, rays,
// bounds, colours and random numbers, with only what the game and this stand-in call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public static Vector2 one
		{
			get { return new Vector2(1, 1); }
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(x * x + y * y); }
		}

		// A zero vector stays zero.
		public Vector2 normalized
		{
			get
			{
				float length = magnitude;
				// In this stub any vector longer than zero is scaled to length 1. Unity instead
				// returns zero for lengths at or below 1e-5.
				return length > 0 ? new Vector2(x / length, y / length) : zero;
			}
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			return (a - b).magnitude;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator *(Vector2 v, float factor)
		{
			return new Vector2(v.x * factor, v.y * factor);
		}

		public static Vector2 operator *(float factor, Vector2 v)
		{
			return v * factor;
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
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

		public Vector3(float x, float y) : this(x, y, 0)
		{
		}

		public static Vector3 zero
		{
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1, 1, 1); }
		}

		public static Vector3 right
		{
			get { return new Vector3(1, 0, 0); }
		}

		public static Vector3 left
		{
			get { return new Vector3(-1, 0, 0); }
		}

		public static Vector3 up
		{
			get { return new Vector3(0, 1, 0); }
		}

		public static Vector3 forward
		{
			get { return new Vector3(0, 0, 1); }
		}

		// The box raycast walks the three axes by number.
		public float this[int axis]
		{
			// An axis other than 0, 1 or 2 reads or writes z in this stub, where Unity throws
			// IndexOutOfRangeException.
			get { return axis == 0 ? x : (axis == 1 ? y : z); }
			set
			{
				if (axis == 0)
					x = value;
				else if (axis == 1)
					y = value;
				else
					z = value;
			}
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(sqrMagnitude); }
		}

		public Vector3 normalized
		{
			get { return Normalize(this); }
		}

		// A zero vector stays zero.
		public static Vector3 Normalize(Vector3 v)
		{
			float length = v.magnitude;
			// Any length above zero is divided through here. Unity gives zero at or below 1e-5.
			return length > 0 ? v / length : zero;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		// t is held to 0..1.
		public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
		{
			return from + (to - from) * Mathf.Clamp01(t);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
		}

		public static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 v)
		{
			return new Vector3(-v.x, -v.y, -v.z);
		}

		public static Vector3 operator *(Vector3 v, float factor)
		{
			return new Vector3(v.x * factor, v.y * factor, v.z * factor);
		}

		public static Vector3 operator *(float factor, Vector3 v)
		{
			return v * factor;
		}

		public static Vector3 operator /(Vector3 v, float divisor)
		{
			return new Vector3(v.x / divisor, v.y / divisor, v.z / divisor);
		}

		// For the tests' messages.
		public override string ToString()
		{
			// Each component prints at full float precision here. Unity rounds each to one decimal
			// place, as in (1.0, 2.0, 3.0).
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(x * x + y * y + z * z + w * w); }
		}
	}

	// A rotation as a unit quaternion: (x, y, z) is the axis times the sine of half the angle, w its cosine.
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

		public static Quaternion identity
		{
			get { return new Quaternion(0, 0, 0, 1); }
		}

		public static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			Vector3 unit = axis.normalized;
			float half = degrees * Mathf.Deg2Rad / 2;
			float sine = Mathf.Sin(half);
			return new Quaternion(unit.x * sine, unit.y * sine, unit.z * sine, Mathf.Cos(half));
		}

		// Unity's order: z degrees about z first, then x about x, then y about y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 degrees)
		{
			return Euler(degrees.x, degrees.y, degrees.z);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// Turns z onto forward and y as near to upwards as it goes.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity without a word here. Unity also gives identity, but
			// logs a message first.
			if (f.sqrMagnitude == 0)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f)
				r = Vector3.Cross(Mathf.Abs(f.x) < 0.9f ? Vector3.right : Vector3.up, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			Quaternion q = FromAxes(r, u, f);
			float length = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		// The rotation that takes x, y and z to these three unit axes.
		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			if (trace > 0)
			{
				float s = Mathf.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if (r.x >= u.y && r.x >= f.z)
			{
				float s = Mathf.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y >= f.z)
			{
				float s = Mathf.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = Mathf.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float norm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return new Quaternion(-q.x / norm, -q.y / norm, -q.z / norm, q.w / norm);
		}

		// The smallest angle in degrees that turns a into b.
		public static float Angle(Quaternion a, Quaternion b)
		{
			float cosine = Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
			return (float)Math.Acos(Mathf.Min(cosine, 1)) * 2 * Mathf.Rad2Deg;
		}

		// Turns from towards to by at most maxDegreesDelta, about the axis that joins them.
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			if (Angle(from, to) <= maxDegreesDelta)
				return to;
			Quaternion turn = to * Inverse(from);
			Vector3 axis = new Vector3(turn.x, turn.y, turn.z);
			return AngleAxis(maxDegreesDelta, turn.w < 0 ? -axis : axis) * from;
		}

		// b first, then a.
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 axis = new Vector3(q.x, q.y, q.z);
			Vector3 twice = Vector3.Cross(axis, v) * 2;
			return v + twice * q.w + Vector3.Cross(axis, twice);
		}
	}

	// A 4x4 matrix for points as columns; made only by identity, TRS, Scale and the operations below,
	// each of which makes a new one.
	public struct Matrix4x4
	{
		float[] cells; // row by row

		Matrix4x4(float[] cells)
		{
			this.cells = cells;
		}

		float At(int row, int column)
		{
			return cells[row * 4 + column];
		}

		// The three axes and the translation as columns, over a bottom row of 0, 0, 0, 1.
		static Matrix4x4 FromColumns(Vector3 x, Vector3 y, Vector3 z, Vector3 position)
		{
			return new Matrix4x4(new float[]
			{
				x.x, y.x, z.x, position.x,
				x.y, y.y, z.y, position.y,
				x.z, y.z, z.z, position.z,
				0, 0, 0, 1
			});
		}

		public static Matrix4x4 identity
		{
			get { return Scale(Vector3.one); }
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			return FromColumns(new Vector3(v.x, 0, 0), new Vector3(0, v.y, 0), new Vector3(0, 0, v.z), Vector3.zero);
		}

		// Scales, then rotates, then moves.
		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			return FromColumns(rotation * new Vector3(scale.x, 0, 0), rotation * new Vector3(0, scale.y, 0), rotation * new Vector3(0, 0, scale.z), position);
		}

		public Vector4 GetColumn(int column)
		{
			return new Vector4(At(0, column), At(1, column), At(2, column), At(3, column));
		}

		public Matrix4x4 transpose
		{
			get
			{
				float[] result = new float[16];
				for (int row = 0; row < 4; row++)
					for (int column = 0; column < 4; column++)
						result[column * 4 + row] = At(row, column);
				return new Matrix4x4(result);
			}
		}

		// Gauss-Jordan elimination; a singular matrix gives all zeros.
		public Matrix4x4 inverse
		{
			get
			{
				float[] left = (float[])cells.Clone();
				float[] right = (float[])identity.cells.Clone();
				for (int column = 0; column < 4; column++)
				{
					int pivot = column;
					for (int row = column + 1; row < 4; row++)
						if (Mathf.Abs(left[row * 4 + column]) > Mathf.Abs(left[pivot * 4 + column]))
							pivot = row;
					if (left[pivot * 4 + column] == 0)
						return new Matrix4x4(new float[16]);
					SwapRows(left, pivot, column);
					SwapRows(right, pivot, column);
					float divisor = left[column * 4 + column];
					for (int i = 0; i < 4; i++)
					{
						left[column * 4 + i] /= divisor;
						right[column * 4 + i] /= divisor;
					}
					for (int row = 0; row < 4; row++)
					{
						float factor = left[row * 4 + column];
						if (row == column || factor == 0)
							continue;
						for (int i = 0; i < 4; i++)
						{
							left[row * 4 + i] -= factor * left[column * 4 + i];
							right[row * 4 + i] -= factor * right[column * 4 + i];
						}
					}
				}
				return new Matrix4x4(right);
			}
		}

		static void SwapRows(float[] m, int a, int b)
		{
			for (int i = 0; i < 4; i++)
			{
				float kept = m[a * 4 + i];
				m[a * 4 + i] = m[b * 4 + i];
				m[b * 4 + i] = kept;
			}
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return MultiplyVector(p) + new Vector3(At(0, 3), At(1, 3), At(2, 3));
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				At(0, 0) * v.x + At(0, 1) * v.y + At(0, 2) * v.z,
				At(1, 0) * v.x + At(1, 1) * v.y + At(1, 2) * v.z,
				At(2, 0) * v.x + At(2, 1) * v.y + At(2, 2) * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[] result = new float[16];
			for (int row = 0; row < 4; row++)
				for (int column = 0; column < 4; column++)
					for (int i = 0; i < 4; i++)
						result[row * 4 + column] += a.At(row, i) * b.At(i, column);
			return new Matrix4x4(result);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180;
		public const float Rad2Deg = 180 / PI;

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Clamp(float value, float min, float max)
		{
			return Min(Max(value, min), max);
		}

		public static int Clamp(int value, int min, int max)
		{
			return Min(Max(value, min), max);
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0, 1);
		}

		// t is held to 0..1.
		public static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * Clamp01(t);
		}

		public static float Sin(float radians)
		{
			return (float)Math.Sin(radians);
		}

		public static float Cos(float radians)
		{
			return (float)Math.Cos(radians);
		}

		public static float Tan(float radians)
		{
			return (float)Math.Tan(radians);
		}

		public static float Atan(float f)
		{
			return (float)Math.Atan(f);
		}

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Pow(float f, float power)
		{
			return (float)Math.Pow(f, power);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		// Halves go to the even number, as in Unity.
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		// Tests set it for plays that repeat.
		public static int seed
		{
			// The seed can only be set in this stub. Unity's seed can also be read.
			set { generator = new System.Random(value); }
		}

		// 0 to 1, both ends included.
		public static float value
		{
			get { return generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min included, max left out.
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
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

		public Color(float r, float g, float b) : this(r, g, b, 1)
		{
		}

		public static Color white
		{
			get { return new Color(1, 1, 1, 1); }
		}

		public static Color red
		{
			get { return new Color(1, 0, 0, 1); }
		}

		public static Color green
		{
			get { return new Color(0, 1, 0, 1); }
		}

		public static Color blue
		{
			get { return new Color(0, 0, 1, 1); }
		}

		public static Color clear
		{
			get { return new Color(0, 0, 0, 0); }
		}

		public static Color operator +(Color c, Color d)
		{
			return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
		}

		public static Color operator *(Color c, float factor)
		{
			return new Color(c.r * factor, c.g * factor, c.b * factor, c.a * factor);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin
		{
			get { return x; }
		}

		public float yMin
		{
			get { return y; }
		}

		public float xMax
		{
			get { return x + width; }
		}

		public float yMax
		{
			get { return y + height; }
		}

		public Vector2 position
		{
			get { return new Vector2(x, y); }
		}

		// The far edges are outside.
		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < xMax && point.y >= y && point.y < yMax;
		}
	}

	public struct Ray
	{
		public readonly Vector3 origin;
		public readonly Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}

	// An axis-aligned box, kept as its lowest and highest corners.
	public struct Bounds
	{
		Vector3 lowest;
		Vector3 highest;

		public Bounds(Vector3 center, Vector3 size)
		{
			lowest = center - size / 2;
			highest = center + size / 2;
		}

		public Vector3 min
		{
			get { return lowest; }
		}

		public Vector3 max
		{
			get { return highest; }
		}

		public Vector3 center
		{
			get { return (lowest + highest) / 2; }
		}

		public Vector3 size
		{
			get { return highest - lowest; }
		}

		public bool Intersects(Bounds other)
		{
			return lowest.x <= other.highest.x && other.lowest.x <= highest.x
				&& lowest.y <= other.highest.y && other.lowest.y <= highest.y
				&& lowest.z <= other.highest.z && other.lowest.z <= highest.z;
		}

		public void Encapsulate(Vector3 point)
		{
			lowest = Vector3.Min(lowest, point);
			highest = Vector3.Max(highest, point);
		}
	}
}
