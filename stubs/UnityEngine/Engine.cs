// Stand-in for the Unity 4 engine: the player loop, time, input, scenes and resources, and the
// host's one small class (Engine) through which a console host or a test plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Engine
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<(MonoBehaviour script, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int frame;
		static int fixedSteps;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

		/// <summary>Runs frames of 1/60 s for that many seconds.</summary>
		public static void Run(float seconds)
		{
			for (int frames = (int)MathF.Round(seconds * 60); frames > 0; frames--)
			{
				frame++;
				(keysDown, nextDown) = (nextDown, new HashSet<KeyCode>());
				(keysUp, nextUp) = (nextUp, new HashSet<KeyCode>());
				foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
				{
					script.started = true;
					Call(script, "Start");
				}
				// One fixed step each 0.02 s: 5 in 6 frames.
				while (fixedSteps < frame * 5 / 6)
				{
					fixedSteps++;
					Message("FixedUpdate");
					Components().OfType<Rigidbody>().ToList().ForEach(body => body.Step());
				}
				Message("Update");
				foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
				{
					invokes.Remove(due);
					if (Live(due.script))
					{
						Call(due.script, due.method);
					}
				}
				Message("LateUpdate");
				foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
				{
					destroys.Remove(due);
					Kill(due.target);
				}
			}
		}

		public static void Press(KeyCode key) => nextDown.Add(key);

		public static void Release(KeyCode key) => nextUp.Add(key);

		/// <summary>A and B touch: each object's scripts get OnCollisionEnter with the other side.</summary>
		public static void Collide(GameObject a, GameObject b)
		{
			Tell(a, "OnCollisionEnter", new Collision(b));
			Tell(b, "OnCollisionEnter", new Collision(a));
		}

		/// <summary>A enters trigger B: each gets OnTriggerEnter with the other's collider.</summary>
		public static void Trigger(GameObject a, GameObject b)
		{
			Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
			if (colliderA != null && colliderB != null && colliderA.enabled && colliderB.enabled)
			{
				Tell(a, "OnTriggerEnter", colliderB);
				Tell(b, "OnTriggerEnter", colliderA);
			}
		}

		/// <summary>Sets fields by name and value as the inspector does, then calls OnValidate.</summary>
		public static T Set<T>(T target, params object[] fieldsAndValues)
		{
			object boxed = target;
			for (int i = 0; i < fieldsAndValues.Length; i += 2)
			{
				boxed.GetType().GetField((string)fieldsAndValues[i], Members).SetValue(boxed, fieldsAndValues[i + 1]);
			}
			boxed.GetType().GetMethod("OnValidate", Members)?.Invoke(boxed, null);
			return (T)boxed;
		}

		/// <summary>Takes the object and its children out of the running scene.</summary>
		public static GameObject Prefab(GameObject prefab)
		{
			scene.Remove(prefab);
			prefab.transform.children.ForEach(child => Prefab(child.gameObject));
			return prefab;
		}

		public static void Resource(string name, Object resource) => resources[name] = resource;

		public static void Scene(string name, Action build) => scenes[name] = build;

		internal static Object Load(string name) => resources.GetValueOrDefault(name);

		internal static void LoadLevel(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			scene.ToList().ForEach(Kill);
			scenes[name]();
		}

		internal static IEnumerable<Component> Components() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();

		static IEnumerable<MonoBehaviour> Scripts() => Components().OfType<MonoBehaviour>().Where(s => s.enabled).ToList();

		static bool Live(MonoBehaviour script) => !script.destroyed && script.enabled && script.started && script.gameObject.activeInHierarchy;

		static void Message(string method)
		{
			foreach (MonoBehaviour script in Scripts().Where(Live))
			{
				Call(script, method);
			}
		}

		static void Tell(GameObject target, string method, object value)
		{
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().Where(Live).ToList())
			{
				Call(script, method, value);
			}
		}

		/// <summary>Calls the script's method of that name, private too; an exception is logged, as in Unity.</summary>
		internal static bool Call(MonoBehaviour script, string name, object value = null)
		{
			if (!methods.TryGetValue((script.GetType(), name), out MethodInfo method))
			{
				methods[(script.GetType(), name)] = method = script.GetType().GetMethod(name, Members);
			}
			if (method == null || script.destroyed)
			{
				return method != null;
			}
			try
			{
				method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			return true;
		}

		internal static void Destroy(Object target, float delay) => destroys.Add((target, Time.time + delay));

		static void Kill(Object target)
		{
			if (target == null)
			{
				return;
			}
			// Destroyed objects only get the flag and leave the scene. No OnDisable or OnDestroy
			// is called, unlike Unity, which calls OnDestroy on destroyed scripts.
			target.destroyed = true;
			if (target is GameObject g)
			{
				g.transform.children.ToList().ForEach(child => Kill(child.gameObject));
				g.components.ForEach(c => c.destroyed = true);
				g.transform.parent = null;
				scene.Remove(g);
			}
			else
			{
				((Component)target).gameObject.components.Remove((Component)target);
			}
		}

		/// <summary>Copies the object's whole hierarchy: serialized fields only, references inside it pointing to the copies.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			var copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(root, copies);
			copy.name = root.name + "(Clone)";
			foreach (var pair in copies.Where(p => p.Key is Component))
			{
				CopyFields(pair.Key, pair.Value, copies);
			}
			if (position != null)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			return copies[original];
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			copy.SetActive(original.activeSelf);
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.components.Skip(1))
			{
				// Copies get no Awake or OnEnable, unlike Unity's Instantiate, which calls Awake
				// at once. Here they only get Start at the beginning of a later frame.
				Component copied = (Component)Activator.CreateInstance(component.GetType(), true);
				copied.gameObject = copy;
				copy.components.Add(copied);
				copies[component] = copied;
			}
			original.transform.children.ForEach(child => CopyTree(child.gameObject, copies).transform.parent = copy.transform);
			return copy;
		}

		static void CopyFields(object original, object copy, Dictionary<Object, Object> copies)
		{
			for (Type type = original.GetType(); type != typeof(Object) && type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(Members | BindingFlags.DeclaredOnly))
				{
					if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
					{
						field.SetValue(copy, CopyValue(field.GetValue(original), copies));
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object reference)
			{
				return copies.GetValueOrDefault(reference, reference);
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, copies));
				}
				return copy;
			}
			Type type = value?.GetType();
			if (type == null || type.IsPrimitive || type.IsEnum || value is string || !type.IsDefined(typeof(SerializableAttribute), false))
			{
				return value;
			}
			object deep = Activator.CreateInstance(type, true);
			CopyFields(value, deep, copies);
			return deep;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Time counts frames at a fixed 60 a second, so it never follows the wall clock and moves
		/// in 1/60 s steps even inside FixedUpdate. In Unity, deltaTime varies and FixedUpdate sees
		/// fixed-step time.
		/// </summary>
		public static float time => Engine.frame / 60f;
		public static float deltaTime => 1 / 60f;
		public static float unscaledDeltaTime => 1 / 60f;
	}

	public enum KeyCode
	{
		None = 0,
		Space = 32,
		RightShift = 303,
		LeftShift = 304,
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);

		public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
	}

	public static class Application
	{
		public static void LoadLevel(string name) => Engine.LoadLevel(name);
	}

	public static class Resources
	{
		/// <summary>
		/// Only names registered with Engine.Resource are found, else null. Unity looks the path up
		/// among assets in Resources folders.
		/// </summary>
		public static Object Load(string path) => Engine.Load(path);
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed at 800 by 600 and nothing updates them, where Unity reports the real
		/// screen size.
		/// </summary>
		public static int width = 800, height = 600;
	}

	public struct LayerMask
	{
		static Dictionary<string, int> layers;

		/// <summary>Reads the layers from the project's TagManager.asset beside the program; -1 when unknown.</summary>
		public static int NameToLayer(string layerName)
		{
			layers ??= File.ReadLines(Path.Combine(AppContext.BaseDirectory, "TagManager.asset"))
				.Select(line => Regex.Match(line, @"Layer (\d+): (\S.*)")).Where(m => m.Success)
				.ToDictionary(m => m.Groups[2].Value.Trim(), m => int.Parse(m.Groups[1].Value));
			return layers.GetValueOrDefault(layerName, -1);
		}
	}
}
