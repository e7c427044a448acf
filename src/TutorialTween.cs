/*
 * Animates a tutorial hint. Show makes it visible and interactable, slides it in from an offset
 * and fades it in over 0.3 s. Hide disables input, fades it out from its current alpha and
 * destroys it. The Tween calls reach FadeUpdate and Destroy by name, so those names must stay as
 * they are.
 */
using UnityEngine;
using System.Collections;

public class TutorialTween : MonoBehaviour {
    public void Show(int xDirection, int yDirection) {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SetActive(true);
        canvasGroup.interactable = true;
        canvasGroup.alpha = 0f;
        Tween.Stop(gameObject);
        // Starts 0.4 units against the given direction, so Show(1, 0) slides right into place.
        Tween.MoveFrom(gameObject, transform.position - new Vector3(xDirection * 0.4f, yDirection * 0.4f), 0.3f);
        Tween.ValueTo(gameObject, new Hashtable{
            {"from", 0},
            {"to", 1},
            {"time", 0.3f},
            {"onupdate", "FadeUpdate"}
        });
    }

    public void Hide() {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = false;
        Tween.Stop(gameObject);
        Tween.ValueTo(gameObject, new Hashtable{
            {"from", canvasGroup.alpha},
            {"to", 0},
            {"time", 0.3f},
            {"onupdate", "FadeUpdate"},
            {"oncomplete", "Destroy"}
        });
    }

    private void FadeUpdate(float value) {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = value;
    }

    private void Destroy() {
        Destroy(gameObject);
    }
}
