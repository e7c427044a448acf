// Stand-in for the LWF Flash-animation renderer (not rebuilt): an LWFObject keeps what it is told
// (the data loaded, each movie's label or frame and playing state, alpha, colour, sorting) and
// calls its event handlers when the host dispatches an event, as the renderer does when a movie
// reaches a frame that raises it. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LWF
{
	public class Movie
	{
	}

	public class Button
	{
	}

	public class ColorTransform
	{
		public readonly float multiRed, multiGreen, multiBlue, multiAlpha, addRed, addGreen, addBlue, addAlpha;

		public ColorTransform(float multiRed, float multiGreen, float multiBlue, float multiAlpha, float addRed, float addGreen, float addBlue, float addAlpha)
		{
			this.multiRed = multiRed;
			this.multiGreen = multiGreen;
			this.multiBlue = multiBlue;
			this.multiAlpha = multiAlpha;
			this.addRed = addRed;
			this.addGreen = addGreen;
			this.addBlue = addBlue;
			this.addAlpha = addAlpha;
		}
	}
}

public class LWFObject : MonoBehaviour
{
	private static Func<string, byte[]> dataLoader;

	private readonly Dictionary<string, string> labels = new Dictionary<string, string>();
	private readonly Dictionary<string, bool> playing = new Dictionary<string, bool>();
	private readonly Dictionary<string, float> alphas = new Dictionary<string, float>();
	private readonly List<(string name, int id, Action<LWF.Movie, LWF.Button> handler)> handlers = new List<(string, int, Action<LWF.Movie, LWF.Button>)>();
	private int handlerCount;

	public int sortingOrder;
	public string sortingLayerName;

	/// <summary>
	/// The path last loaded.
	/// </summary>
	public string path { get; private set; }

	public LWF.ColorTransform colorTransform { get; private set; }

	public static void SetLoader(Func<string, byte[]> dataLoader, Func<string, Texture2D> textureLoader, Action<Texture2D> textureUnloader)
	{
		LWFObject.dataLoader = dataLoader;
	}

	public void Load(string path)
	{
		this.path = path;
		if (dataLoader == null || dataLoader(path) == null) Debug.LogWarning("LWF: no data at " + path);
	}

	public void GotoAndPlayMovie(string instanceName, string label, bool immortal = false)
	{
		labels[instanceName] = label;
		playing[instanceName] = true;
	}

	public void GotoAndStopMovie(string instanceName, int frame)
	{
		labels[instanceName] = frame.ToString();
		playing[instanceName] = false;
	}

	public void PlayMovie(string instanceName)
	{
		playing[instanceName] = true;
	}

	public void StopMovie(string instanceName)
	{
		playing[instanceName] = false;
	}

	public void SetAlphaMovie(string instanceName, float alpha, bool immortal = false)
	{
		alphas[instanceName] = alpha;
	}

	public void SetColorTransform(LWF.ColorTransform colorTransform)
	{
		this.colorTransform = colorTransform;
	}

	/// <summary>
	/// The label, or the frame number, the movie was last sent to; null if none.
	/// </summary>
	public string GetLabel(string instanceName)
	{
		return labels.TryGetValue(instanceName, out string label) ? label : null;
	}

	public bool IsPlaying(string instanceName)
	{
		return playing.TryGetValue(instanceName, out bool value) && value;
	}

	public float GetAlpha(string instanceName)
	{
		return alphas.TryGetValue(instanceName, out float alpha) ? alpha : 1;
	}

	public int AddEventHandler(string eventName, Action<LWF.Movie, LWF.Button> handler)
	{
		handlers.Add((eventName, handlerCount, handler));
		return handlerCount++;
	}

	public void RemoveEventHandler(string eventName, int id)
	{
		handlers.RemoveAll(h => h.name == eventName && h.id == id);
	}

	public void ClearEventHandler(string eventName)
	{
		handlers.RemoveAll(h => h.name == eventName);
	}

	/// <summary>
	/// A movie reached a frame that raises the event: every handler listening for it is called,
	/// unless an earlier one removed it.
	/// </summary>
	public void DispatchEvent(string eventName)
	{
		var movie = new LWF.Movie();
		foreach (var entry in handlers.Where(h => h.name == eventName).ToArray())
		{
			if (handlers.Contains(entry)) entry.handler(movie, null);
		}
	}
}
