// Stand-in for the Unity engine, a host program that is not rebuilt: the types and members that src/
// calls, holding their values. Engine.cs beside it plays the engine's part (frames, scenes, physics).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each engine value in a plain field and reads clock, input, screen and scene state from
	/// Engine, which the host drives frame by frame.
	/// </summary>
	public class Object
	{
		public string name;

		// Clones the object (or the object of a component) with all its components into the scene.
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name, source.tag);
			copy.components.Clear();
			foreach (Component component in source.components)
			{
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				Renderer renderer = clone as Renderer;
				if (renderer != null)
					renderer.material = (Material)renderer.material.MemberwiseClone();
				copy.components.Add(clone);
			}
			copy.transform = (Transform)copy.GetComponent("Transform");
			// The clone keeps the source's name unchanged, unlike Unity, whose Instantiate names
			// it with "(Clone)" appended.
			return original is GameObject ? (Object)copy : copy.GetComponent(original.GetType().Name);
		}
	}

	public class GameObject : Object
	{
		public string tag;
		public Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name, string tag = "Untagged")
		{
			this.name = name;
			this.tag = tag;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Renderer renderer { get { return (Renderer)GetComponent("Renderer"); } }
		public Collider collider { get { return (Collider)GetComponent("Collider"); } }

		public Component GetComponent(string type)
		{
			return components.Find(component => component.GetType().Name == type);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// An undefined tag gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.Find(gameObject => gameObject.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }

		public Component GetComponent(string type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Step(routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		private Quaternion orientation = new Quaternion(0, 0, 0, 1);

		// Kept normalised, as the engine does, so setting single fields of a rotation stays a rotation.
		public Quaternion rotation
		{
			get { return orientation; }
			set
			{
				float length = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				orientation = new Quaternion(value.x / length, value.y / length, value.z / length, value.w / length);
			}
		}

		public Vector3 localEulerAngles { get { return orientation.eulerAngles; } }

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		// Both turn and move in the object's own space.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			rotation = Quaternion.Multiply(orientation, Quaternion.Euler(xAngle, yAngle, zAngle));
		}

		public void Translate(Vector3 translation)
		{
			Quaternion turned = Quaternion.Multiply(Quaternion.Multiply(orientation, new Quaternion(translation.x, translation.y, translation.z, 0)),
				new Quaternion(-orientation.x, -orientation.y, -orientation.z, orientation.w));
			position = position + new Vector3(turned.x, turned.y, turned.z);
		}
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		// The shortest turn from current to target, from -180 to 180 degrees.
		public static float DeltaAngle(float current, float target)
		{
			float delta = (target - current) % 360;
			return delta > 180 ? delta - 360 : delta < -180 ? delta + 360 : delta;
		}
	}

	public struct Vector2
	{
		public static Vector2 zero { get { return new Vector2(); } }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		// Degrees from 0 to 360, in the engine's order: z, then x, then y.
		public Vector3 eulerAngles
		{
			get
			{
				double pitch = Math.Asin(Math.Max(-1, Math.Min(1, 2 * (w * x - y * z))));
				double yaw = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				double roll = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
			}
		}

		private static float Degrees(double radians)
		{
			float degrees = (float)(radians * 180 / Math.PI);
			return degrees < 0 ? degrees + 360 : degrees;
		}

		internal static Quaternion Euler(float xAngle, float yAngle, float zAngle)
		{
			return Multiply(Multiply(Axis(0, 1, 0, yAngle), Axis(1, 0, 0, xAngle)), Axis(0, 0, 1, zAngle));
		}

		private static Quaternion Axis(float x, float y, float z, float degrees)
		{
			float sine = (float)Math.Sin(degrees * Math.PI / 360);
			return new Quaternion(x * sine, y * sine, z * sine, (float)Math.Cos(degrees * Math.PI / 360));
		}

		internal static Quaternion Multiply(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public class Rigidbody : Component
	{
		internal float fallSpeed;
	}

	// A box of the given size around its object's position; size zero makes it a point.
	public class Collider : Component
	{
		public Vector3 size;

		public Bounds bounds { get { return new Bounds { extents = size * 0.5f }; } }
	}

	public struct Bounds
	{
		public Vector3 extents;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Light : Behaviour
	{
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color;
	}

	public class Texture : Object
	{
	}

	public struct Color
	{
		public float r, g, b;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	// Each call draws one line of text on the screen of this frame.
	public static class GUI
	{
		public static GUISkin skin;

		public static void Label(Rect position, string text, GUIStyle style = null)
		{
			Engine.screen.Add(text);
		}

		public static bool Button(Rect position, string text)
		{
			Engine.screen.Add("[" + text + "]");
			Engine.buttons.Add(new KeyValuePair<string, Rect>(text, position));
			if (!position.Equals(Engine.click))
				return false;
			Engine.click = null;
			return true;
		}

		public static string TextField(Rect position, string text)
		{
			if (Engine.typed != null)
				text = Engine.typed;
			Engine.typed = null;
			Engine.screen.Add("<" + text + ">");
			return text;
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			Engine.screen.Add("(" + image.name + ")");
		}

		/// <summary>
		/// Returns the scroll position unchanged and draws nothing, so content never scrolls,
		/// unlike Unity, which updates it from the user's dragging.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle GetStyle(string styleName)
		{
			return styleName;
		}
	}

	public class GUIStyle
	{
		public string name;

		public static implicit operator GUIStyle(string styleName)
		{
			return new GUIStyle { name = styleName };
		}
	}

	public enum ScaleMode
	{
		StretchToFill
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768, unlike Unity, which reports the size of the actual window.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public enum KeyCode
	{
		C, Escape, L, R
	}

	// A key is down for the one frame after the host pressed it; an axis keeps its value until changed.
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keys.Contains(key);
		}

		/// <summary>
		/// An axis the host has not set reads 0; a set value applies at once, without the smoothing
		/// Unity gives keyboard axes.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			Engine.axes.TryGetValue(axisName, out value);
			return value;
		}
	}

	public static class Time
	{
		public static float time { get { return Engine.frame / 50f; } }
		/// <summary>
		/// Fixed at 0.02 s, one fiftieth, as Time.time counts frames, unlike Unity, where it is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Random
	{
		public static int Range(int min, int max)
		{
			// Draws from the generator Engine.Reset seeds with 0, so each run repeats the same
			// numbers, unlike Unity's randomly seeded one.
			return Engine.random.Next(min, max);
		}
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}
	}

	// Images are looked up in the Resources folder beside the program.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".png");
			return File.Exists(file) ? new Texture { name = path } : null;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.level; } }

		public static void LoadLevel(int index)
		{
			Engine.pending = index;
		}

		public static void Quit()
		{
			Engine.quit = true;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
