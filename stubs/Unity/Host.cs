// Stand-in for the Unity engine: the player loop. Host does what Unity's player does and the game
// has no call for: it runs the fixed steps, sets serialized fields as scene and prefab files do,
// keeps prefab assets, and names the PlayerPrefs file. Messages (Awake, OnEnable, Start,
// FixedUpdate, OnDisable, OnDestroy) and invokes are called by reflection, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Purchasing;

namespace UnityEngine
{
	public static class Host
	{
		public const float FixedDeltaTime = 0.02f;

		private class Timer
		{
			public Component owner;
			public string method;
			public Action action;
			public double due;
			public double rate;
			public long order;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Component> starting = new List<Component>();
		private static readonly List<Timer> timers = new List<Timer>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static long steps;
		private static long timerCount;

		internal static double now
		{
			get { return steps * (double)FixedDeltaTime; }
		}

		/// <summary>
		/// The name of the last scene loaded; null before any.
		/// </summary>
		public static string Scene { get; internal set; }

		/// <summary>
		/// The file PlayerPrefs is read from and written to; null keeps them in memory only.
		/// </summary>
		public static string PrefsFile
		{
			get { return PlayerPrefs.file; }
			set { PlayerPrefs.Open(value); }
		}

		/// <summary>
		/// Runs the fixed steps that fit in the given time: pending Starts, FixedUpdate, then the
		/// invokes that are due, in time order.
		/// </summary>
		public static void Step(float seconds)
		{
			for (long n = (long)Math.Round(seconds / FixedDeltaTime); n > 0; n--)
			{
				steps++;
				foreach (Component component in starting.ToArray())
				{
					if (component.destroyed || !component.gameObject.activeInHierarchy) continue;
					starting.Remove(component);
					component.started = true;
					Call(component, "Start");
				}
				foreach (GameObject gameObject in objects.ToArray())
				{
					if (!gameObject.activeInHierarchy) continue;
					foreach (Component component in gameObject.components.ToArray())
					{
						if (component.started && !component.destroyed) Call(component, "FixedUpdate");
					}
				}
				while (true)
				{
					Timer timer = timers.Where(t => t.due <= now + 1e-6).OrderBy(t => t.due).ThenBy(t => t.order).FirstOrDefault();
					if (timer == null) break;
					if (timer.rate > 0) timer.due += timer.rate;
					else timers.Remove(timer);
					if (timer.action != null) timer.action();
					else Call(timer.owner, timer.method);
				}
			}
		}

		/// <summary>
		/// Sets a component's field by name, private or not, as a scene or prefab file does.
		/// </summary>
		public static void Set(Component component, string field, object value)
		{
			Fields(component.GetType()).First(f => f.Name == field).SetValue(component, value);
		}

		/// <summary>
		/// Makes the object and all under it a prefab asset: it gets no messages, is not found, and
		/// Instantiate makes live copies of it.
		/// </summary>
		public static GameObject Prefab(GameObject gameObject)
		{
			MakeAsset(gameObject);
			return gameObject;
		}

		/// <summary>
		/// Forgets every object, invoke, scene and saved preference, and sets the store back to
		/// unpaid.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject gameObject in objects) gameObject.destroyed = true;
			objects.Clear();
			starting.Clear();
			timers.Clear();
			steps = 0;
			Scene = null;
			PlayerPrefs.Open(null);
			UnityPurchasing.paying = false;
		}

		internal static void MakeAsset(GameObject gameObject)
		{
			foreach (GameObject o in gameObject.Hierarchy())
			{
				o.asset = true;
				objects.Remove(o);
			}
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (; type != typeof(Component) && type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return field;
				}
			}
		}

		/// <summary>
		/// Calls an instance method of that name and parameter count, private or not, if there is
		/// one.
		/// </summary>
		internal static void Call(object target, string name, params object[] args)
		{
			var key = (target.GetType(), name, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type type = target.GetType(); type != null && method == null; type = type.BaseType)
				{
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
				}
				methods[key] = method;
			}
			if (method != null) method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void Wake(Component component)
		{
			if (!component.awoken)
			{
				component.awoken = true;
				Call(component, "Awake");
			}
			Call(component, "OnEnable");
			if (!component.started && !starting.Contains(component)) starting.Add(component);
		}

		/// <summary>
		/// The object went active or inactive in the hierarchy: its components and those under it
		/// that are active themselves get OnEnable or OnDisable.
		/// </summary>
		internal static void Activate(GameObject gameObject, bool active)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				if (active) Wake(component);
				else if (component.awoken) Call(component, "OnDisable");
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf) Activate(child.gameObject, active);
			}
		}

		internal static void Schedule(Component owner, string method, Action action, float time, float rate)
		{
			if (owner.destroyed || !owner.gameObject.live) return;
			timers.Add(new Timer { owner = owner, method = method, action = action, due = now + time, rate = rate, order = timerCount++ });
		}

		internal static void Cancel(Component owner, string method)
		{
			timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
		}

		/// <summary>
		/// A live copy of the whole hierarchy: components with their field values, references
		/// into the original pointing at the copy. Events, listeners and collections are not
		/// copied, as Unity copies only serialized data.
		/// </summary>
		internal static GameObject Copy(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(original, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Transform || !(pair.Key is Component)) continue;
				foreach (FieldInfo field in Fields(pair.Key.GetType()))
				{
					object value = field.GetValue(pair.Key);
					if (value is Object obj)
					{
						field.SetValue(pair.Value, map.TryGetValue(obj, out Object mapped) ? mapped : obj);
					}
					else if (value is Object[] array)
					{
						var copied = (Object[])array.Clone();
						for (int i = 0; i < copied.Length; i++)
						{
							if (copied[i] != null && map.TryGetValue(copied[i], out Object mapped)) copied[i] = mapped;
						}
						field.SetValue(pair.Value, copied);
					}
					else if (value == null || value is string || field.FieldType.IsValueType)
					{
						field.SetValue(pair.Value, value);
					}
				}
			}
			foreach (GameObject gameObject in copy.Hierarchy())
			{
				gameObject.asset = false;
				objects.Add(gameObject);
			}
			if (copy.activeInHierarchy) Activate(copy, true);
			return copy;
		}

		private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name, true);
			if (!original.activeSelf) copy.SetActive(false);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.rotation = original.transform.rotation;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component component in original.components)
			{
				if (component is Transform) continue;
				var clone = (Component)Activator.CreateInstance(component.GetType(), true);
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (Transform child in original.transform.children)
			{
				Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		internal static void Destroy(GameObject gameObject)
		{
			if (gameObject.destroyed) return;
			bool active = gameObject.activeInHierarchy;
			gameObject.transform.SetParent(null, false);
			Dispose(gameObject, active);
		}

		private static void Dispose(GameObject gameObject, bool active)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				Dispose(component, active);
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				Dispose(child.gameObject, active && child.gameObject.activeSelf);
			}
			gameObject.destroyed = true;
			objects.Remove(gameObject);
		}

		internal static void Destroy(Component component)
		{
			if (component is Transform || component.destroyed) return;
			Dispose(component, component.gameObject.activeInHierarchy);
			component.gameObject.components.Remove(component);
		}

		private static void Dispose(Component component, bool active)
		{
			if (component.gameObject.live && component.awoken)
			{
				if (active) Call(component, "OnDisable");
				Call(component, "OnDestroy");
			}
			Cancel(component, null);
			starting.Remove(component);
			component.destroyed = true;
		}
	}
}
