/*
 * Survives scene loads and raises onTrigger whenever its LWF child animation fires a trigger
 * event, if anyone listens.
 */
using UnityEngine;

public class Transition : MonoBehaviour {
    public event System.Action onTrigger;

    private void Start() {
        transform.FindChild("LWF").GetComponent<LWFObject>().AddEventHandler("trigger", OnTrigger);
        DontDestroyOnLoad(gameObject);
    }

    private void OnTrigger(LWF.Movie movie, LWF.Button button) {
        if(onTrigger != null) onTrigger();
    }
}
