/*
 * Shows and hides a window through its CanvasGroup, either at once or with a 0.1 s fade that also
 * scales it from 0.95 to 1. Input is enabled at the start of Show and disabled at the start of
 * Hide. A faded Hide ends by deactivating or destroying the object, depending on the destroy flag;
 * a direct Hide only deactivates.
 */
using UnityEngine;
using System.Collections;

public class WindowTween : MonoBehaviour {
    /// <summary>
    /// Kept from Hide for Deactivate, which the tween calls without arguments when the fade ends.
    /// </summary>
    private bool destroy;

    public void Show(bool direct = false) {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SetActive(true);
        canvasGroup.interactable = true;

        if(direct) {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.transform.localScale = new Vector3(1, 1, 1);
        } else {
            canvasGroup.alpha = 0;
            Tween.Stop(gameObject);
            Tween.ValueTo(gameObject, new Hashtable{
                {"from", 0},
                {"to", 1},
                {"time", 0.1f},
                {"onupdate", "FadeUpdate"}
            });
        }
    }

    public void Hide(bool direct = false, bool destroy = false) {
        this.destroy = destroy;
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = false;

        if(direct) {
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
        } else {
            Tween.Stop(gameObject);
            Tween.ValueTo(gameObject, new Hashtable{
                {"from", canvasGroup.alpha},
                {"to", 0},
                {"time", 0.1f},
                {"onupdate", "FadeUpdate"},
                {"oncomplete", "Deactivate"}
            });
        }
    }

    private void FadeUpdate(float value) {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = value;
        // Alpha 0 gives scale 0.95, 0.5 gives 0.975, and 1 gives 1.
        float scale = 0.95f + (value / 20);
        canvasGroup.transform.localScale = new Vector3(scale, scale, 1);
    }

    private void Deactivate() {
        if(destroy) {
            Destroy(gameObject);
        } else {
            gameObject.SetActive(false);
        }
    }
}
