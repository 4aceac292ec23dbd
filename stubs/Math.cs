// Stand-in for Unity's engine (UnityEngine), written for this project: its vectors, colours,
// bounds and maths, doing only what the game's code calls. Unity itself can't be had here.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){ this.x = x; this.y = y; }

		/// <summary>
		/// Exact match of both coordinates here; Unity's Vector2 == also counts vectors within a
		/// tiny distance of each other as equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b){ return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b){ return !(a == b); }
		public override bool Equals(object o){ return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode(){ return (this.x, this.y).GetHashCode(); }

		public static float Distance(Vector2 a, Vector2 b){ return Vector3.Distance(new Vector3(a.x, a.y, 0), new Vector3(b.x, b.y, 0)); }

		public static implicit operator Vector2(Vector3 v){ return new Vector2(v.x, v.y); }
	}

	/// <summary>
	/// Unlike Unity's, this Vector3 has no == or !=, so only the struct's field-by-field Equals
	/// compares two of them.
	/// </summary>
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static float Distance(Vector3 a, Vector3 b){
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1){}
		public Color(float r, float g, float b, float a){ this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0); } }
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size){
			this.center = center;
			this.extents = new Vector3(size.x / 2, size.y / 2, size.z / 2);
		}

		internal Vector3 min { get { return this.center - this.extents; } }
		internal Vector3 max { get { return this.center + this.extents; } }

		public bool Contains(Vector3 p){
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}

		public bool Intersects(Bounds o){
			return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;

		public static float Abs(float f){ return Math.Abs(f); }
		public static int Abs(int i){ return Math.Abs(i); }
		public static float Round(float f){ return (float)Math.Round(f); }
		public static int RoundToInt(float f){ return (int)Math.Round(f); }
		public static float Atan2(float y, float x){ return (float)Math.Atan2(y, x); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max){ return random.Next(min, max); }
	}
}
