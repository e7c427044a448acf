/*
 * Moves this object up 0.6 units over one second while fading its CanvasGroup alpha from 2 to 0
 * over 0.8 seconds, then destroys the object.
 */
using UnityEngine;

public class TextEffectTween : MonoBehaviour
{
	private void Start()
	{
		Tween.MoveTo(gameObject, transform.position + new Vector3(0.0f, 0.6f, 0.0f), 1.0f);
		Tween.ValueTo(
			gameObject,
			new System.Collections.Hashtable()
			{
				{ "from"       , 2.0f },
				{ "to"         , 0.0f },
				{ "onupdate"   , "FadeUpdate" },
				{ "oncomplete" , "FadeComplete" },
				{ "time"       , 0.8f },
			}
		);
	}

	private void FadeUpdate(float alpha)
	{
		GetComponent<CanvasGroup>().alpha = alpha;
	}

	private void FadeComplete()
	{
		Destroy(gameObject);
	}
}
