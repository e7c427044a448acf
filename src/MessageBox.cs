/*
 * Shows a yes/no dialog. Show sets the message text and wires both buttons; each button raises
 * onClickYes or onClickNo and then plays a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour {
    public event System.Action onClickYes;
    public event System.Action onClickNo;

    /// <summary>
    /// Removes the button listeners that Show added, so the next Show after re-enabling does not
    /// stack a second one. The onClickYes and onClickNo subscribers stay attached.
    /// </summary>
    private void OnDisable() {
        this.transform.FindChild("Button Yes").GetComponent<Button>().onClick.RemoveAllListeners();
        this.transform.FindChild("Button No").GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public void Show(string message) {
        this.transform.Find("Content/Text Message").GetComponent<Text>().text = message;
        this.transform.FindChild("Button Yes").GetComponent<Button>().onClick.AddListener(OnClickYes);
        this.transform.FindChild("Button No").GetComponent<Button> ().onClick.AddListener(OnClickNo);
    }

    private void OnClickYes() {
        if (onClickYes != null) {
            onClickYes();
        }
        Audio.PlaySfx("sfx click");
    }

    private void OnClickNo() {
        if (onClickNo != null) {
            onClickNo();
        }
        Audio.PlaySfx("sfx click");
    }
}
