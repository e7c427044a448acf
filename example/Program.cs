// The start: does the host's part for the game's first scene, keeping PlayerPrefs in save.prefs in
// the working directory, then takes the player's taps from the arguments. "Button ..." taps that
// button on screen; any other word is an event that the LWF movies on screen reach ("trigger" ends
// the opening or the transition). After the scene wakes, and after each argument, one second of
// steps runs and one line tells the scene, the music playing, gold, gems and stages cleared.
using System;
using UnityEngine;
using UnityEngine.UI;

Host.PrefsFile = "save.prefs";
FirstScene.Load();
Host.Step(1);
Report("start");
foreach (string arg in args)
{
	if (arg.StartsWith("Button "))
	{
		Tap(arg);
	}
	else
	{
		foreach (LWFObject lwf in UnityEngine.Object.FindObjectsOfType<LWFObject>())
		{
			lwf.DispatchEvent(arg);
		}
	}
	Host.Step(1);
	Report(arg);
}

static void Tap(string name)
{
	GameObject gameObject = GameObject.Find(name);
	if (gameObject == null)
	{
		bool hidden = FirstScene.buttons.TryGetValue(name, out GameObject built) && !built.Equals(null);
		Console.WriteLine(name + (hidden ? " is hidden" : " is missing"));
	}
	else if (!gameObject.GetComponent<Button>().interactable)
	{
		Console.WriteLine(name + " is not interactable");
	}
	else
	{
		gameObject.GetComponent<Button>().onClick.Invoke();
	}
}

static void Report(string step)
{
	Bgm bgm = Audio.activeBgm;
	string music = bgm == null ? "none" : bgm.GetComponent<AudioSource>().clip.name;
	Console.WriteLine(step + ": scene " + (Host.Scene ?? "Title") + ", music " + music + ", gold " + Data.GetGold()
		+ ", gems " + Data.GetGem() + ", stages cleared " + Stage.GetClearedCount());
}
