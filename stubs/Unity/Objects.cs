// Stand-in for the Unity engine (the host program, which can't be had here): objects, components
// and the transform hierarchy, with only the members the game calls, behaving as Unity does where
// the game depends on it. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public string name
		{
			get { return this is Component component ? component.gameObject.name : objectName; }
			set
			{
				if (this is Component component) component.gameObject.name = value;
				else objectName = value;
			}
		}

		/// <summary>
		/// As in Unity, a destroyed object equals null.
		/// </summary>
		public override bool Equals(object other)
		{
			return other == null ? destroyed : ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) || b.destroyed : a.Equals(b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static GameObject Instantiate(GameObject original)
		{
			return Host.Copy(original);
		}

		public static void Destroy(Object obj)
		{
			if (obj is GameObject gameObject) Host.Destroy(gameObject);
			else if (obj is Component component) Host.Destroy(component);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
			gameObject.transform.Root().gameObject.kept = true;
		}

		/// <summary>
		/// Every live component of type T on an active object.
		/// </summary>
		public static T[] FindObjectsOfType<T>()
		{
			return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		internal bool kept;
		private readonly Transform _transform;

		public GameObject(string name = "New Game Object") : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			activeSelf = true;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			if (!asset) Host.objects.Add(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public bool activeSelf { get; private set; }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool live
		{
			get { return !asset && !destroyed; }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		private Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
			{
				if (!components.Any(c => required.type.IsInstanceOfType(c))) AddComponent(required.type);
			}
			var component = (Component)Activator.CreateInstance(type, true);
			// Unity never leaves a serialized string null.
			foreach (FieldInfo field in Host.Fields(type))
			{
				if (field.FieldType == typeof(string) && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null)
				{
					field.SetValue(component, "");
				}
			}
			component.gameObject = this;
			components.Add(component);
			if (live && activeInHierarchy) Host.Wake(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (live && wasActive != activeInHierarchy) Host.Activate(this, value);
		}

		/// <summary>
		/// The live, active object of that name.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		/// <summary>
		/// Calls the named method on every component that has one, as Unity's SendMessage does.
		/// </summary>
		internal void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
			{
				Host.Call(component, methodName, value == null ? new object[0] : new[] { value });
			}
		}

		/// <summary>
		/// This object and every object under it, parents first.
		/// </summary>
		internal IEnumerable<GameObject> Hierarchy()
		{
			return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Hierarchy()));
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time)
		{
			Host.Schedule(this, methodName, null, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.Schedule(this, methodName, null, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Host.Cancel(this, methodName);
		}
	}

	/// <summary>
	/// position is the parent's position plus localPosition; rotation and scale are only stored.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			if (_parent != null) _parent.children.Remove(this);
			_parent = parent;
			if (parent != null)
			{
				parent.children.Add(this);
				// What is put under a prefab becomes part of that asset.
				if (parent.gameObject.asset) Host.MakeAsset(gameObject);
			}
			if (worldPositionStays) position = world;
		}

		internal Transform Root()
		{
			return _parent == null ? this : _parent.Root();
		}

		/// <summary>
		/// The direct child of that name, active or not.
		/// </summary>
		public Transform FindChild(string name)
		{
			return children.FirstOrDefault(c => c.name == name);
		}

		/// <summary>
		/// The descendant at a slash-separated path of child names.
		/// </summary>
		public Transform Find(string path)
		{
			Transform transform = this;
			foreach (string name in path.Split('/'))
			{
				transform = transform == null ? null : transform.FindChild(name);
			}
			return transform;
		}
	}
}
