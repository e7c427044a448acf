/*
 * Counts a Text label from one number to another in steps every 0.02 s, showing each value
 * comma-grouped. It can also repeat a gold sound while counting.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberAnimator : MonoBehaviour {
    private const float interval = 0.02f;
    private Text text;
    private float currentValue;
    private float valueUpdate;
    private int finalValue;

    public void StartAnimate(int currentValue, int finalValue, float time = 1, bool playAudio = false) {
        text = GetComponent<Text>();
        this.currentValue = currentValue;
        this.finalValue = finalValue;
        // Step per tick: counting from 0 to 1000 over 1 s is 50 ticks of 20 each.
        valueUpdate = (finalValue - currentValue) / (time / interval);
        CancelInvoke("UpdateText");
        InvokeRepeating("UpdateText", 0f, interval);
        if(playAudio) {
            InvokeRepeating("PlaySfx", 0f, 0.03f);
        }
    }

    private void UpdateText() {
        currentValue += valueUpdate;
        // Stops when the value reaches or passes the target in either direction, and snaps to it;
        // equal start and end values stop on the first tick.
        if((valueUpdate < 0 && currentValue <= finalValue) ||
            (valueUpdate >= 0 && currentValue >= finalValue)) {
            currentValue = finalValue;
            CancelInvoke("UpdateText");
            CancelInvoke("PlaySfx");
        }
        text.text = GlobalServices.ToCurrencyFormat((int)currentValue);
    }

    private void PlaySfx() {
        Audio.PlaySfx("sfx gold");
    }
}
