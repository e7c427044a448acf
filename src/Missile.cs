/*
 * Runs a missile strike effect. Initialize places and scales the missile and spawns a rocket 8.5
 * units above it. After 0.8 s the rocket is lowered every 0.03 s, leaving smoke, until it reaches
 * the missile's height; it is then removed and the LWF animation moves to the Effect sorting
 * layer. The animation's first trigger event raises onTrigger, which needs a subscriber.
 */
using UnityEngine;

public class Missile : MonoBehaviour {
    public event System.Action<Missile> onTrigger;

    [SerializeField]
    private GameObject rocketPrefab;
    [SerializeField]
    private GameObject smokePrefab;
    private GameObject rocket;
    private Vector3 rocketMovement;
    private LWFObject lwf;

    public void Initialize(Vector2 position, float scale) {
        transform.position = position;
        transform.localScale = new Vector2(scale, scale);
        rocketMovement = new Vector3(0, 0.6f);
        lwf = transform.FindChild("LWF").GetComponent<LWFLoader>();
        rocket = (GameObject)Instantiate(rocketPrefab);
        rocket.transform.position = transform.position + new Vector3(0, 8.5f);
        InvokeRepeating("MoveRocket", 0.8f, 0.03f);
        lwf.AddEventHandler("trigger", OnTrigger);
    }

    private void MoveRocket() {
        // From 8.5 above at 0.6 per step, 15 steps leave the rocket 0.5 below, and the next tick
        // removes it.
        if(rocket.transform.position.y > transform.position.y) {
            var smoke = (GameObject)Instantiate(smokePrefab);
            smoke.transform.position = rocket.transform.position;
            rocket.transform.localPosition -= rocketMovement;
        } else {
            Destroy(rocket);
            CancelInvoke("MoveRocket");
            lwf.sortingLayerName = "Effect";
        }
    }

    private void OnTrigger(LWF.Movie movie, LWF.Button button) {
        lwf.ClearEventHandler("trigger");
        onTrigger(this);
    }
}
