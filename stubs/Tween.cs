// Replacement for the iTween-style tween script: each tween is a Tween component on its target that
// moves linearly over its time on the host's fixed steps, calls the target's named methods as
// SendMessage does, and removes itself when done.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Tween : MonoBehaviour
{
	private float startTime;
	private float time;
	private Action<float> apply;
	private string oncomplete;

	/// <summary>
	/// Calls onupdate with the value going from "from" to "to" over "time", then oncomplete.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		float from = Convert.ToSingle(args["from"]);
		float to = Convert.ToSingle(args["to"]);
		var onupdate = (string)args["onupdate"];
		Add(target, Convert.ToSingle(args["time"]), k =>
		{
			if (onupdate != null) target.SendMessage(onupdate, from + (to - from) * k);
		}, (string)args["oncomplete"]);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Move(target, target.transform.position, position, time);
	}

	/// <summary>
	/// Puts the target at the position, then moves it back to where it was.
	/// </summary>
	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		Move(target, position, target.transform.position, time);
	}

	/// <summary>
	/// Fades the target's sprites from their alpha to "alpha" over "time", then oncomplete.
	/// </summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		float alpha = Convert.ToSingle(args["alpha"]);
		Fade(target, r => r.color.a, r => alpha, Convert.ToSingle(args["time"]), (string)args["oncomplete"]);
	}

	/// <summary>
	/// Sets the target's sprites to the alpha, then fades them back to their own.
	/// </summary>
	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		Fade(target, r => alpha, r => r.color.a, time, null);
	}

	/// <summary>
	/// Ends the target's tweens where they are, without completing them.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (Tween tween in target.components.OfType<Tween>().ToArray())
		{
			Destroy(tween);
		}
	}

	private static void Move(GameObject target, Vector3 from, Vector3 to, float time)
	{
		Add(target, time, k => target.transform.position = from + (to - from) * k, null);
	}

	private static void Fade(GameObject target, Func<SpriteRenderer, float> from, Func<SpriteRenderer, float> to, float time, string oncomplete)
	{
		var renderers = target.Hierarchy().SelectMany(o => o.components.OfType<SpriteRenderer>()).ToArray();
		float[] start = renderers.Select(from).ToArray();
		float[] end = renderers.Select(to).ToArray();
		Add(target, time, k =>
		{
			for (int i = 0; i < renderers.Length; i++) renderers[i].color.a = start[i] + (end[i] - start[i]) * k;
		}, oncomplete);
	}

	private static void Add(GameObject target, float time, Action<float> apply, string oncomplete)
	{
		var tween = target.AddComponent<Tween>();
		tween.startTime = Time.fixedTime;
		tween.time = time;
		tween.apply = apply;
		tween.oncomplete = oncomplete;
		apply(0);
	}

	private void FixedUpdate()
	{
		float k = time > 0 ? Math.Min((Time.fixedTime - startTime) / time, 1) : 1;
		apply(k);
		if (k < 1) return;
		Destroy(this);
		if (oncomplete != null) gameObject.SendMessage(oncomplete);
	}
}
