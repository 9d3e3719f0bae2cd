// Stand-in for the Unity engine, the host that loads these scripts: only the members the scripts
// call and what a host program needs to create and drive them. The vector and Mathf math is real;
// Screen, Time, Application.platform and Input are set by the host; GUI.DrawTexture records what
// it drew instead of rendering, and Matrix4x4 holds only the 2D part that the GUI uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;

		public RequireComponent(params Type[] types)
		{
			this.types = types;
		}
	}

	public class GameObject
	{
		private List<Component> components = new List<Component>();

		public T AddComponent<T>() where T : Component, new()
		{
			return (T) AddComponent(typeof(T));
		}

		private Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in r.types)
					if (GetComponent(t) == null)
						AddComponent(t);
			// Only creates and attaches the component, unlike Unity, which also runs Awake at once
			// and Start before the first Update; here the host calls them itself.
			var c = (Component) Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}
	}

	public class Component
	{
		public GameObject gameObject;

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Mesh
	{
		/// <summary>
		/// These arrays are plain fields and give back the same array on each read, unlike Unity,
		/// where reading a mesh's vertices and the like returns a new copy.
		/// </summary>
		public Vector3[] vertices;
		public Vector3[] normals;
		public Vector4[] tangents;
		public Color[] colors;
		public Vector2[] uv;
		public int[] triangles;

		public Mesh()
		{
			Clear();
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			colors = new Color[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		/// <summary>
		/// A plain field, null until set, unlike Unity, where reading mesh with none assigned
		/// creates and assigns a new one.
		/// </summary>
		public Mesh mesh;
	}

	public class MeshRenderer : Component
	{
	}

	// A blank placeholder for the wheel's art.
	public class Texture2D
	{
		public Texture2D(int width, int height)
		{
		}
	}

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

		public static Vector2 up
		{
			get { return new Vector2(0, 1); }
		}

		// Unsigned, in degrees.
		public static float Angle(Vector2 from, Vector2 to)
		{
			double d = Math.Sqrt((double) (from.x * from.x + from.y * from.y) * (to.x * to.x + to.y * to.y));
			if (d < 1e-15)
				return 0;
			double c = Math.Clamp((from.x * to.x + from.y * to.y) / d, -1, 1);
			return (float) (Math.Acos(c) * 180 / Math.PI);
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			return (float) Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y);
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

		public Vector3 normalized
		{
			get
			{
				float m = (float) Math.Sqrt(x * x + y * y + z * z);
				return m > 1e-5f ? new Vector3(x / m, y / m, z / m) : new Vector3(0, 0, 0);
			}
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float f)
		{
			return new Vector3(a.x * f, a.y * f, a.z * f);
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

		public Vector2 center
		{
			get { return new Vector2(x + width / 2, y + height / 2); }
		}

		public bool Contains(Vector2 p)
		{
			return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
		}
	}

	// The 2D affine part: x' = m00 x + m01 y + m03, y' = m10 x + m11 y + m13.
	public struct Matrix4x4
	{
		public float m00, m01, m03, m10, m11, m13;

		public static Matrix4x4 identity
		{
			get { return new Matrix4x4 { m00 = 1, m11 = 1 }; }
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			return new Matrix4x4
			{
				m00 = a.m00 * b.m00 + a.m01 * b.m10,
				m01 = a.m00 * b.m01 + a.m01 * b.m11,
				m03 = a.m00 * b.m03 + a.m01 * b.m13 + a.m03,
				m10 = a.m10 * b.m00 + a.m11 * b.m10,
				m11 = a.m10 * b.m01 + a.m11 * b.m11,
				m13 = a.m10 * b.m03 + a.m11 * b.m13 + a.m13,
			};
		}
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
		}

		public static float InverseLerp(float a, float b, float value)
		{
			return a == b ? 0 : Math.Clamp((value - a) / (b - a), 0, 1);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Time
	{
		public static float deltaTime = 0.02f;
	}

	public enum RuntimePlatform
	{
		WindowsEditor,
		Android,
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Ended,
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// The host sets these each frame: the button pressed or released this frame (-1 for none),
	// the axes and the touches.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static int mouseButtonDown = -1;
		public static int mouseButtonUp = -1;
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == mouseButtonDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == mouseButtonUp;
		}

		public static float GetAxis(string name)
		{
			float v;
			// An axis not in the dictionary gives 0 here, unlike Unity, which throws for an axis
			// not set up in its input manager.
			return axes.TryGetValue(name, out v) ? v : 0;
		}
	}

	// Kept in memory.
	public static class PlayerPrefs
	{
		private static Dictionary<string, float> floats = new Dictionary<string, float>();
		private static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static void SetFloat(string key, float value)
		{
			floats[key] = value;
		}

		public static float GetFloat(string key)
		{
			float v;
			return floats.TryGetValue(key, out v) ? v : 0;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static int GetInt(string key)
		{
			int v;
			return ints.TryGetValue(key, out v) ? v : 0;
		}
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		// What DrawTexture drew and the matrix in force; the host clears it.
		public static List<(Rect position, Texture2D image, Matrix4x4 matrix)> drawn = new List<(Rect, Texture2D, Matrix4x4)>();

		public static void DrawTexture(Rect position, Texture2D image)
		{
			drawn.Add((position, image, matrix));
		}
	}

	public static class GUIUtility
	{
		// Turns the GUI by angle degrees (clockwise on screen, y down) about pivot.
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			float c = (float) Math.Cos(angle * Math.PI / 180), s = (float) Math.Sin(angle * Math.PI / 180);
			var r = new Matrix4x4 { m00 = c, m01 = -s, m10 = s, m11 = c };
			r.m03 = pivot.x - c * pivot.x + s * pivot.y;
			r.m13 = pivot.y - s * pivot.x - c * pivot.y;
			GUI.matrix = r * GUI.matrix;
		}
	}
}

namespace UnityEngine.UI
{
	// An empty placeholder.
	public class Text
	{
	}
}
