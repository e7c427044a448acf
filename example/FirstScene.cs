// The host's part for the game's first scene, which Unity would load from a scene file (not
// written): builds its objects with the names and serialized fields the game uses, then wakes them
// as a loaded scene is woken. Their Start runs at the first step.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class FirstScene
{
	/// <summary>
	/// The canvas buttons built, by name, so the host can tell a hidden button from a missing one.
	/// </summary>
	public static readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

	public static void Load()
	{
		GameObject audio = Host.Prefab(new GameObject("Audio"));
		audio.AddComponent<Audio>();
		GameObject omniata = Host.Prefab(new GameObject("Omniata"));
		omniata.AddComponent<OmniataSDK.Omniata>();
		GameObject transition = Host.Prefab(new GameObject("Transition"));
		transition.AddComponent<Transition>();
		Child(transition, "LWF").AddComponent<LWFObject>();
		GameObject opening = Host.Prefab(new GameObject("Opening"));
		Child(opening, "LWF").AddComponent<LWFObject>();
		GameObject messageBox = Host.Prefab(new GameObject("Message Box"));
		messageBox.AddComponent<CanvasGroup>();
		messageBox.AddComponent<WindowTween>();
		messageBox.AddComponent<MessageBox>();
		Child(messageBox, "Button Yes").AddComponent<Button>();
		Child(messageBox, "Button No").AddComponent<Button>();
		Child(Child(messageBox, "Content"), "Text Message").AddComponent<Text>();

		var roots = new List<GameObject>();
		GameObject Root(string name)
		{
			var root = new GameObject(name);
			root.SetActive(false);
			roots.Add(root);
			return root;
		}

		Camera camera = Root("Main Camera").AddComponent<Camera>();
		camera.orthographicSize = 5.4f;
		camera.aspect = 16f / 9f;

		Loader loader = Root("Loader").AddComponent<Loader>();
		Host.Set(loader, "audioPrefab", audio);
		Host.Set(loader, "omniataPrefab", omniata);

		GameObject canvas = Root("Canvas");
		Child(canvas, "Title");
		buttons.Clear();
		foreach (string name in new[] { "Button Play", "Button Skip Opening", "Button Reset" })
		{
			buttons[name] = Child(canvas, name);
			buttons[name].AddComponent<Button>();
		}
		GameObject overlay = Child(canvas, "Overlay");
		overlay.SetActive(false);
		GameObject cheatSheet = Child(canvas, "Cheat Sheet");
		cheatSheet.SetActive(false);

		Title title = Root("Title").AddComponent<Title>();
		Host.Set(title, "transitionPrefab", transition);
		Host.Set(title, "messageBoxPrefab", messageBox);
		Host.Set(title, "openingPrefab", opening);
		Host.Set(title, "canvas", canvas.transform);
		Host.Set(title, "overlay", overlay);
		Host.Set(title, "cheatSheet", cheatSheet);

		Root("Skip Opening").AddComponent<SpriteRenderer>();

		foreach (GameObject root in roots)
		{
			root.SetActive(true);
		}
	}

	private static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
