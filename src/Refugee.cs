/*
 * A target that walks left across the screen toward a goal line and reports its death through
 * onDead. Initialize must run first: it loads the refugee animation, builds the hit rectangle,
 * copies base stats and applies upgrades, then fixes the per-step movement vector. Move is driven
 * from outside, and Stun and Stop pause both walking and animation until their Invoke timers run
 * out.
 */
using UnityEngine;

public class Refugee : MonoBehaviour, ITarget {
	public enum Id {
		Normal,
		Super
	}
	public const int TotalRefugees = 2;
	/// <summary>
	/// Raised with this refugee when hp drops to zero or Kill is called.
	/// </summary>
	public event System.Action<Refugee> onDead;
	
	[SerializeField]
	private LWFObject lwf;
	[SerializeField]
	private Bar hpBar;

	private Rect _hitArea;
	private float[] statusValues;
	private int hp;
	private float goalX;
	private bool isStopped;
	private bool isStunned;
	private Vector3 movement;
	private Vector3 hitAreaPositioning;
	private Vector3 hitPointPositioning;

	public void Initialize(Id id) {
		// The animation name is 1-based, so Normal loads "refugee 1" and Super loads "refugee 2".
		lwf.GetComponent<LWFLoader> ().Load ("refugee " + ((int)id + 1));

		_hitArea = new Rect (transform.position, RefugeeStatus.GetSize (id));
		// Puts the bar's world y 0.1 above the hit area height and keeps its x unchanged.
		hpBar.transform.position = new Vector3 (hpBar.transform.position.x, _hitArea.height + 0.1f);

		statusValues = new float[RefugeeStatus.TotalStatus];
		for (int i = 0; i < RefugeeStatus.TotalStatus; i++) {
			statusValues [i] = RefugeeStatus.GetStatusValue (id, (RefugeeStatus.Status)i);
		}

		if (UpgradeTree.IsUpgraded (UpgradeTree.Branch.Refugee, 1)) {
			// Upgrades change the copied stats only, so RefugeeStatus itself is left as it is.
			statusValues [(int)RefugeeStatus.Status.Speed] *= UpgradeTree.GetValue (UpgradeTree.Branch.Refugee, 1);
		}
		if (UpgradeTree.IsUpgraded (UpgradeTree.Branch.Refugee, 2)) {
			statusValues [(int)RefugeeStatus.Status.Hp] += UpgradeTree.GetValue (UpgradeTree.Branch.Refugee, 2);
		}

		hp = maxHp;
		goalX = -MainCamera.GetHalfWidth () + 2;
		// The speed getter is random, so it is read once here and fixed for this refugee; SpeedUp
		// scales this vector later.
		movement = new Vector3 (this.speed * MainCamera.GetWidthScale (), 0);
		hitAreaPositioning = new Vector3 (-_hitArea.width / 2, 0);
		hitPointPositioning = new Vector3 (0, _hitArea.height / 2);
	}
	public void Kill() {
		hp = 0;
		onDead (this);
	}
	public void Move() {
		if (isStopped)
			return;
		if (isStunned)
			return;
		transform.position -= movement;
	}
	public void SetDepth(float depth) {
		// Deeper objects get lower sorting orders: depth 0.5 gives -50, and the bar gets -49 so it
		// draws above the body.
		int sortingOrder = (int)(depth * -100);
		lwf.sortingOrder = sortingOrder;
		hpBar.sortingOrder = sortingOrder + 1;
	}
	private void StunEnd() {
		isStunned = false;
		// The animation resumes only when neither stun nor stop is still active.
		if (!isStopped)
			lwf.PlayMovie ("_root.mc");
	}
	private void StopEnd() {
		isStopped = false;
		SetTint (1, 1, 1);
		if (!isStunned)
			lwf.PlayMovie ("_root.mc");
	}
	private void SetTint(float r, float g, float b) {
		lwf.SetColorTransform(new LWF.ColorTransform (r, g, b, 1, 0, 0, 0, 0));
	}
	public void SpeedUp(float multiplier) {
		movement *= multiplier;
	}
	public int maxHp {
		get {
			return (int)statusValues [(int)RefugeeStatus.Status.Hp];
		}
	}
	public float speed {
		get {
			// Resampled on every read, which is why Initialize reads it only once.
			return statusValues [(int)RefugeeStatus.Status.Speed] * Random.GetFloat (0.8f, 1.2f);
		}
	}
	public float goldPercentageReward {
		get {
			return statusValues [(int)RefugeeStatus.Status.GoldPercentageReward] * Random.GetFloat (0.5f, 1.5f);
		}
	}
	public int lifeReward {
		get {
			return (int)statusValues [(int)RefugeeStatus.Status.LifeReward];
		}
	}
	public int bloodType {
		get {
			return Random.GetInteger (11, 12);
		}
	}
	
	public bool GoalReached() {
		return transform.position.x <= goalX;
	}
	public void IncreaseHp(int value) {
		hp += value;
		// Healing is capped at maxHp; the bar shows the fraction left, so 3 of 4 hp shows 0.75.
		if (hp > maxHp)
			hp = maxHp;
		hpBar.value = (float)hp / maxHp;
	}
	public void ReduceHp(int value) {
		value = 1;
		hp -= value;
		hpBar.value = (float)hp / maxHp;
		if (hp <= 0) {
			onDead(this);
			Audio.PlaySfx ("sfx blood " + Random.GetInteger (1, 3));
		}
	}
	public void Stun(float duration) {
		isStunned = true;
		lwf.StopMovie ("_root.mc");
		// A second Stun before the first ends schedules another StunEnd, and the earlier one still
		// clears the flag.
		Invoke ("StunEnd", duration);
	}
	public void Stop(float duration) {
		isStopped = true;
		// The purple tint marks a stopped refugee until StopEnd resets it to white.
		SetTint (0.8f, 0.4f, 1);
		lwf.StopMovie ("_root.mc");
		Invoke ("StopEnd", duration);
	}
	public bool IsStopped() {
		return isStopped;
	}
	public bool IsStunned() {
		return isStunned;
	}
	
	public bool targetable {
		get {
			return true;
		}
	}
	public Rect hitArea {
		get {
			// The stored rect is moved on every read so that it is centred horizontally on the
			// transform, with the transform at its bottom edge.
			_hitArea.position = transform.position + hitAreaPositioning;
			return _hitArea;
		}
	}
	public Vector2 hitPoint {
		get {
			// Aim point at half the hit height above the feet.
			return transform.position + hitPointPositioning;
		}
	}
	public Vector2 position {
		get {
			return transform.position;
		}
	}
}
