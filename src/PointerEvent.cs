/*
 * Turns Unity EventSystem pointer callbacks into C# events that pass this component's GameObject.
 * For click, down and up, the event for the pressed button (left, right or middle) is raised first
 * and the general event second. Enter and exit have only the general event. Events without
 * subscribers are skipped. The object needs something the event system can hit, such as a UI
 * graphic, or a collider with a physics raycaster.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerEvent : MonoBehaviour,
    IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {

    public event System.Action<GameObject> OnClick;
    public event System.Action<GameObject> OnLeftClick;
    public event System.Action<GameObject> OnRightClick;
    public event System.Action<GameObject> OnMiddleClick;
    public event System.Action<GameObject> OnDown;
    public event System.Action<GameObject> OnLeftDown;
    public event System.Action<GameObject> OnRightDown;
    public event System.Action<GameObject> OnMiddleDown;
    public event System.Action<GameObject> OnUp;
    public event System.Action<GameObject> OnLeftUp;
    public event System.Action<GameObject> OnRightUp;
    public event System.Action<GameObject> OnMiddleUp;
    public event System.Action<GameObject> OnEnter;
    public event System.Action<GameObject> OnExit;

    /// <summary>
    /// Unity calls this after OnPointerUp when press and release land on the same object, so a
    /// listener on both OnUp and OnClick sees up first.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if(eventData.button == PointerEventData.InputButton.Left) {
            if(OnLeftClick != null) OnLeftClick(this.gameObject);
        } else if(eventData.button == PointerEventData.InputButton.Right) {
            if(OnRightClick != null) OnRightClick(this.gameObject);
        } else if(eventData.button == PointerEventData.InputButton.Middle) {
            if(OnMiddleClick != null) OnMiddleClick(this.gameObject);
        }
        // Raised after the button-specific event, so a left click calls the OnLeftClick listeners
        // and then the OnClick listeners.
        if(OnClick != null) OnClick(this.gameObject);
    }

    public void OnPointerDown(PointerEventData eventData) {
        if(eventData.button == PointerEventData.InputButton.Left) {
            if(OnLeftDown != null) OnLeftDown(this.gameObject);
        } else if(eventData.button == PointerEventData.InputButton.Right) {
            if(OnRightDown != null) OnRightDown(this.gameObject);
        } else if(eventData.button == PointerEventData.InputButton.Middle) {
            if(OnMiddleDown != null) OnMiddleDown(this.gameObject);
        }
        if(OnDown != null) OnDown(this.gameObject);
    }

    public void OnPointerUp(PointerEventData eventData) {
        if(eventData.button == PointerEventData.InputButton.Left) {
            if(OnLeftUp != null) OnLeftUp(this.gameObject);
        } else if(eventData.button == PointerEventData.InputButton.Right) {
            if(OnRightUp != null) OnRightUp(this.gameObject);
        } else if(eventData.button == PointerEventData.InputButton.Middle) {
            if(OnMiddleUp != null) OnMiddleUp(this.gameObject);
        }
        if(OnUp != null) OnUp(this.gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if(OnEnter != null) OnEnter(this.gameObject);
    }

    public void OnPointerExit(PointerEventData eventData) {
        if(OnExit != null) OnExit(this.gameObject);
    }
}
