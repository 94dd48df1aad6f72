// Stand-in for the Unity engine: vectors, colours and the static services that the game's scripts call.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector3(Vector2 v){ return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v){ return new Vector2(v.x, v.y); }
		public override string ToString(){ return ((Vector3)this).ToString(); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d){ return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString(){ return FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})"); }
	}

	public struct Quaternion {
		/// <summary>
		/// The arguments are dropped here, so all Quaternions are alike; Unity keeps x, y, z and w.
		/// </summary>
		public Quaternion(float x, float y, float z, float w){
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
	}

	public struct Color {
		public float r, g, b;

		public Color(float r, float g, float b){
			this.r = r;
			this.g = g;
			this.b = b;
		}

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
	}

	public static class Mathf {
		public static float Abs(float f){ return Math.Abs(f); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		/// <summary>An int from min up to max, max left out.</summary>
		public static int Range(int min, int max){ return random.Next(min, max); }
	}

	public static class Time {
		public static float deltaTime { get { return Engine.frameTime; } }
		public static float time { get { return Engine.frames * Engine.frameTime; } }
	}

	public static class Input {
		public static bool GetMouseButtonDown(int button){ return button == 0 && Engine.mouseDown; }
	}

	public static class Screen {
		public static int width, height;

		public static void SetResolution(int width, int height, bool fullscreen){
			Screen.width = width;
			Screen.height = height;
			Engine.Print($"window {width}x{height}");
		}
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor {
		public static Texture2D texture;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode){
			Cursor.texture = texture;
			// Null throws here because texture.name is read; in Unity, a null texture restores the
			// default cursor.
			Engine.Print("cursor " + texture.name);
		}
	}
}
