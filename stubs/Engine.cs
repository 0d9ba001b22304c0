// Stand-in for the engine's runtime: scenes in build order, the frame loop on a simulated clock,
// coroutines, plain box physics, and the lines that OnGUI draws. The host sets the scenes and the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<string> screen = new List<string>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		// A click lands on a spot; the first button drawn there in the next frame takes it.
		public static Rect? click;
		public static string typed;
		public static readonly List<KeyValuePair<string, Rect>> buttons = new List<KeyValuePair<string, Rect>>();
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static int frame, level, pending;
		internal static System.Random random;
		private static Action[] scenes;
		private static readonly List<KeyValuePair<IEnumerator, float>> routines = new List<KeyValuePair<IEnumerator, float>>();
		private static readonly HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

		// Starts the game afresh with these scene builders, in build order, and loads the first.
		public static void Reset(Action[] sceneBuilders)
		{
			scenes = sceneBuilders;
			frame = 0;
			random = new System.Random(0);
			quit = false;
			PlayerPrefs.values.Clear();
			axes.Clear();
			Load(0);
		}

		// Runs one frame; true when it ended by loading a scene.
		public static bool Frame()
		{
			MonoBehaviour[] behaviours = Behaviours();
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.enabled && !behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start", null);
				}
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.enabled)
					Send(behaviour, "Update", null);
			foreach (KeyValuePair<IEnumerator, float> routine in routines.ToArray())
				if (Time.time >= routine.Value && routines.Remove(routine))
					Step(routine.Key);
			Physics();
			screen.Clear();
			buttons.Clear();
			foreach (MonoBehaviour behaviour in Behaviours())
				if (behaviour.enabled)
					Send(behaviour, "OnGUI", null);
			keys.Clear();
			click = null;
			typed = null;
			frame++;
			if (pending < 0)
				return false;
			Load(pending);
			return true;
		}

		// Runs a coroutine to its next wait, and keeps it until that wait is over.
		internal static void Step(IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					routines.Add(new KeyValuePair<IEnumerator, float>(routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}

		private static void Load(int index)
		{
			objects.Clear();
			routines.Clear();
			contacts.Clear();
			pending = -1;
			level = index;
			scenes[index]();
		}

		private static MonoBehaviour[] Behaviours()
		{
			return objects.SelectMany(gameObject => gameObject.components.OfType<MonoBehaviour>()).ToArray();
		}

		// A script's error is reported and the game goes on, as in the engine.
		private static void Send(MonoBehaviour target, string message, object argument)
		{
			MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}

		// A rigidbody falls while its box touches no other; boxes that start to touch both get OnCollisionEnter.
		private static void Physics()
		{
			Collider[] colliders = objects.Select(gameObject => gameObject.collider).Where(collider => collider != null).ToArray();
			foreach (Collider collider in colliders)
			{
				Rigidbody body = (Rigidbody)collider.GetComponent("Rigidbody");
				if (body == null)
					continue;
				if (colliders.Any(other => other != collider && Touch(collider, other)))
					body.fallSpeed = 0;
				else
				{
					body.fallSpeed += 9.81f * Time.deltaTime;
					collider.transform.position.y -= body.fallSpeed * Time.deltaTime;
				}
			}
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Tuple<Collider, Collider> pair = Tuple.Create(colliders[i], colliders[j]);
					if (!Touch(pair.Item1, pair.Item2))
						contacts.Remove(pair);
					else if (contacts.Add(pair))
					{
						Collide(pair.Item1.gameObject, pair.Item2.gameObject);
						Collide(pair.Item2.gameObject, pair.Item1.gameObject);
					}
				}
		}

		private static bool Touch(Collider a, Collider b)
		{
			Vector3 p = a.transform.position, q = b.transform.position, e = a.bounds.extents, f = b.bounds.extents;
			return Math.Abs(p.x - q.x) <= e.x + f.x && Math.Abs(p.y - q.y) <= e.y + f.y && Math.Abs(p.z - q.z) <= e.z + f.z;
		}

		private static void Collide(GameObject target, GameObject other)
		{
			foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
				Send(behaviour, "OnCollisionEnter", new Collision { gameObject = other });
		}
	}
}
