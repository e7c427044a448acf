/*
 * Loads an LWF animation from Unity Resources by a derived path and, when playOnce is set,
 * destroys the parent object after the animation's "complete" event fires.
 */
using System;
using UnityEngine;
using LWF;

public class LWFLoader : LWFObject
{
	[SerializeField]
	private string source;
	
	[SerializeField]
	private bool playOnce;

	public static void SetLoader()
	{
		LWFObject.SetLoader((string name) =>
		{
			TextAsset textAsset = Resources.Load(name) as TextAsset;
			if (textAsset == null)
			{
				return null;
			}
			return textAsset.bytes;
		}, (string name) =>
		{
			return Resources.Load(name) as Texture2D;
		}, null);
	}

	private void Start()
	{
		if (source != String.Empty) {
			Load(source);
		}
	}
	
	public void Load(string source)
	{
		// For source "intro" the path becomes "LWFAssets/intro.swf/intro".
		base.Load ("LWFAssets/" + source + ".swf/" + source);
		if (playOnce) {
			AddEventHandler("complete", OnComplete);
		}
	}
	
	private void OnComplete(Movie movie, Button button)
	{
		// Removes the handler first so the completion logic runs only once.
		ClearEventHandler("complete");
		Destroy(transform.parent.gameObject);
	}
}
