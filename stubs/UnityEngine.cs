// A plain stand-in for the Unity engine, which no registry serves: not Unity, only the members that
// src/, the start and the tests call, doing the engine's work in the simplest way (scenes built in
// code, messages found by name, coroutines, box physics, PlayerPrefs in a file).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float this[int axis]
		{
			get => axis == 0 ? x : axis == 1 ? y : z;
			set { if (axis == 0) x = value; else if (axis == 1) y = value; else z = value; }
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public class Object
	{
		static int count;
		internal readonly int id = ++count;
		public string name;

		// The T on an active object of the loaded scene, else null.
		public static T FindObjectOfType<T>() where T : Object =>
			Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

		// A copy of the prefab with copies of its components, added to the loaded scene; its behaviours get Awake at once.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var copy = new GameObject(original.name) { tag = original.tag };
			copy.SetActive(original.activeSelf);
			copy.transform.position = position;
			foreach (var component in original.components) component.CopyTo(copy);
			foreach (var behaviour in copy.components.OfType<MonoBehaviour>()) behaviour.Send("Awake");
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.Objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponentInChildren<T>() where T : Component =>
			GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
	}

	public class Component : Object
	{
		public GameObject gameObject;

		internal void CopyTo(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			owner.components.Add(copy);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public void SetParent(Transform newParent)
		{
			parent = newParent;
			newParent.children.Add(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs the method's IEnumerator at once up to its first yield; the engine resumes it after each wait.
		public void StartCoroutine(string methodName) => Engine.Resume((IEnumerator)Send(methodName));

		// Calls a message (Awake, Start, Update, OnCollisionEnter, …) by name, public or not, where the behaviour has it.
		internal object Send(string message, params object[] args) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	// A box of this size, centred on the object's position.
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Halo : Behaviour { }

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	// Values kept in a small file of key=value lines, so that they outlive the program.
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static Dictionary<string, int> Read() => !File.Exists(path) ? new Dictionary<string, int>() :
			File.ReadLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]));

		public static int GetInt(string key) => Read().GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			var values = Read();
			values[key] = value;
			File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Application
	{
		// Discards the loaded scene and its coroutines, builds the named level and wakes its behaviours.
		public static void LoadLevel(string name)
		{
			Engine.Objects.Clear();
			Engine.routines.Clear();
			Engine.Levels[name]();
			foreach (var behaviour in Engine.Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) behaviour.Send("Awake");
		}

		// There is no browser here: the address is printed.
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	/// <summary>
	/// The stand-in's own loop, for the start and the tests: levels registered by name, the loaded
	/// scene, and time that advances in fixed frames.
	/// </summary>
	public static class Engine
	{
		public const float frame = 0.02f;
		public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
		public static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

		internal class Routine { public IEnumerator steps; public float wait; }

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / frame); i > 0; i--) Frame();
		}

		// Start, then physics, then Update, then coroutines, as Unity orders a frame.
		static void Frame()
		{
			var live = Objects.Where(o => o.activeInHierarchy).ToList();
			var behaviours = live.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach (var behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				behaviour.Send("Start");
			}
			float time = frame * Time.timeScale;
			if (time > 0) Physics(live, time);
			foreach (var behaviour in behaviours) behaviour.Send("Update");
			foreach (var routine in routines.ToList())
			{
				if ((routine.wait -= time) > 1e-4f) continue;
				routines.Remove(routine);
				Resume(routine.steps);
			}
		}

		internal static void Resume(IEnumerator steps)
		{
			if (steps.MoveNext()) routines.Add(new Routine { steps = steps, wait = (steps.Current as WaitForSeconds)?.seconds ?? 0 });
		}

		// Gravity moves each non-kinematic body; one that overlaps a solid box is pushed out along the
		// axis of least overlap, and a body that overlaps a trigger box sets off OnTriggerEnter.
		static void Physics(List<GameObject> live, float time)
		{
			var boxes = live.Select(o => o.GetComponent<Collider>()).Where(box => box != null).ToList();
			var touching = new HashSet<(int, int)>();
			foreach (var o in live)
			{
				var body = o.GetComponent<Rigidbody>();
				if (body == null) continue;
				if (!body.isKinematic)
				{
					body.velocity.y -= 9.81f * time;
					for (int axis = 0; axis < 3; axis++) o.transform.position[axis] += body.velocity[axis] * time;
				}
				var box = o.GetComponent<Collider>();
				if (box == null || box.isTrigger) continue;
				foreach (var otherBox in boxes.Where(b => b != box))
				{
					var other = otherBox.gameObject;
					var overlap = new Vector3();
					int least = 0;
					for (int axis = 0; axis < 3; axis++)
					{
						overlap[axis] = (box.size[axis] + otherBox.size[axis]) / 2 - Math.Abs(o.transform.position[axis] - other.transform.position[axis]);
						if (overlap[axis] < overlap[least]) least = axis;
					}
					if (overlap[least] <= 0 || (!otherBox.isTrigger && body.isKinematic)) continue;
					if (!otherBox.isTrigger)
					{
						o.transform.position[least] += o.transform.position[least] < other.transform.position[least] ? -overlap[least] : overlap[least];
						body.velocity[least] = 0;
					}
					var pair = (Math.Min(o.id, other.id), Math.Max(o.id, other.id));
					if (!touching.Add(pair) || contacts.Contains(pair)) continue;
					if (otherBox.isTrigger)
					{
						Tell(o, "OnTriggerEnter", otherBox);
						Tell(other, "OnTriggerEnter", box);
					}
					else
					{
						Tell(o, "OnCollisionEnter", new Collision { gameObject = other });
						Tell(other, "OnCollisionEnter", new Collision { gameObject = o });
					}
				}
			}
			contacts = touching;
		}

		static void Tell(GameObject o, string message, object argument)
		{
			foreach (var behaviour in o.components.OfType<MonoBehaviour>().ToList()) behaviour.Send(message, argument);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}
}
