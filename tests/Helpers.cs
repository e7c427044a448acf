using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, and builds objects as the game's scenes and prefabs would.
/// </summary>
static class Play
{
	/// <summary>
	/// A fresh process: no objects, no invokes; the save in prefsFile, or none. Then the first
	/// scene wakes and starts, its camera with the given aspect.
	/// </summary>
	public static void Boot(string prefsFile = null, float aspect = 16f / 9f)
	{
		Host.Reset();
		Host.PrefsFile = prefsFile;
		typeof(Loader).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		FirstScene.Load();
		Camera.main.aspect = aspect;
		MainCamera.Initialize();
		Host.Step(Host.FixedDeltaTime);
	}

	public static GameObject Object(string name, GameObject parent = null)
	{
		var gameObject = new GameObject(name);
		if (parent != null) gameObject.transform.SetParent(parent.transform, false);
		return gameObject;
	}

	public static T Add<T>(this GameObject gameObject, params object[] fields) where T : Component
	{
		var component = gameObject.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) Host.Set(component, (string)fields[i], fields[i + 1]);
		return component;
	}

	/// <summary>
	/// A bar with its bar and background sprites.
	/// </summary>
	public static Bar Bar(GameObject parent)
	{
		GameObject gameObject = Object("Hp Bar", parent);
		return gameObject.Add<Bar>("bar", Object("Bar", gameObject).Add<SpriteRenderer>().transform,
			"background", Object("Background", gameObject).Add<SpriteRenderer>().transform);
	}

	/// <summary>
	/// An enemy, refugee or tomb: its LWF loader and hp bar as children.
	/// </summary>
	public static T Unit<T>(float x = 0) where T : Component
	{
		GameObject gameObject = Object(typeof(T).Name);
		gameObject.transform.position = new Vector3(x, 0);
		return gameObject.Add<T>("lwf", Object("LWF", gameObject).Add<LWFLoader>(), "hpBar", Bar(gameObject));
	}

	public static LWFObject Lwf(this Component component, string field = "lwf")
	{
		return (LWFObject)component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(component);
	}

	public static T Get<T>(this object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	/// <summary>
	/// The clips of the sound effects playing.
	/// </summary>
	public static string[] Sounds()
	{
		return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.name == "One shot audio").Select(s => s.clip.name).ToArray();
	}

	public static int Count(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
	}
}
