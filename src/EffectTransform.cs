/*
 * Fades its GameObject in from alpha 0 over 0.3 seconds, starts a 2.5-second fade-out two seconds
 * after Start, and destroys the object when that fade-out finishes.
 */
using UnityEngine;
using System.Collections;

public class EffectTransform : MonoBehaviour {
	void Start () {
		Tween.FadeFrom (gameObject, 0, 0.3f);
		Invoke ("FadeOut", 2);
	}
	void FadeOut() {
		Tween.FadeTo (gameObject, new Hashtable() {{"alpha", 0}, {"time", 2.5f}, {"oncomplete", "OnComplete"}});
	}
	void OnComplete() {
		Object.Destroy (gameObject);
	}
}
