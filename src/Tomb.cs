/*
 * Implements a destructible boss tomb as an ITarget. Initialize sets its hp, the size of its hit
 * area and the position of its hp bar, and listens for the LWF destroyComplete event. ReduceHp
 * starts the destroy animation and raises onDestroy once hp reaches zero or below. The object
 * itself is removed only when that animation reports completion. Stun and Stop have no effect.
 */
using UnityEngine;

public class Tomb : MonoBehaviour, ITarget {
    public event System.Action<Tomb> onDestroy;

    [SerializeField]
    private LWFObject lwf;
    [SerializeField]
    private Bar hpBar;
    private Rect _hitArea;
    private Vector3 hitAreaPositioning;
    private Vector3 hitPointPositioning;

    private int maxHp;
    private int hp;
    
    public void Initialize(int hp, Vector2 size) {
        this.hp = maxHp = hp;
        _hitArea = new Rect(transform.position, size);
        hpBar.transform.position = new Vector3(hpBar.transform.position.x, _hitArea.height + 0.1f);
        hitAreaPositioning = new Vector3(-_hitArea.width / 2f, 0);
        hitPointPositioning = new Vector3(0, _hitArea.height / 2f);
        lwf.AddEventHandler("destroyComplete", OnDestroyComplete);
        Audio.PlaySfx("sfx boss tomb appear");
    }

    private void OnDestroyComplete(LWF.Movie movie, LWF.Button button) {
        Destroy(this.gameObject);
    }

    public void SetDepth(float depth) {
        // Depth 2.5 gives order -250 for the tomb and -249 for its bar, so the bar draws above the
        // tomb and deeper tombs draw behind.
        int order = (int)(depth * -100);
        lwf.sortingOrder = order;
        hpBar.sortingOrder = order + 1;
    }

    public void IncreaseHp(int value) {
        hp += value;
        if(hp > maxHp) hp = maxHp;
        hpBar.value = (float)hp / maxHp;
    }

    public void ReduceHp(int value) {
        hp -= value;
        hpBar.value = (float)hp / maxHp;
        if(hp <= 0) {
            hpBar.gameObject.SetActive(false);
            lwf.GotoAndPlayMovie("_root.mc", "destroy", false);
            if(onDestroy != null) onDestroy(this);
            Audio.PlaySfx("sfx boss tomb destroy");
        }
    }

    public void Stun(float duration) {}
    public void Stop(float duration) {}
    public bool IsStopped() { return false; }
    public bool IsStunned() { return false; }

    public bool targetable {
        get { return hp > 0; }
    }

    public Rect hitArea { 
        get {
            // The rect is rebuilt from the current position on every read: centred on x, with its
            // lower edge at the tomb's y.
            _hitArea.position = transform.position + hitAreaPositioning;
            return _hitArea; 
        }
    }

    public Vector2 hitPoint { 
        get {
            return transform.position + hitPointPositioning;
        }
    }

    public Vector2 position {
        get { return transform.position; }
    }
}
