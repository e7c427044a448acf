/*
 * Runs one enemy on screen. Initialize copies its stats from EnemyStatus, loads its animation and
 * sets up timers for its kind; after that the owner calls Move repeatedly and checks GoalReached
 * and IsDead. Damage comes in through ReduceHp, which raises onDead at zero health or, for the two
 * shield kinds, switches to a faster Run state at half health. Timed effects such as haste, stun,
 * stop, hiding and casting are scheduled with Unity's Invoke by method name and ended by matching
 * callbacks, and OnDestroy cancels each of those names. The state property keeps the LWF movie on
 * the label with the same name in lower case.
 */
using UnityEngine;
using LWF;
using System;

public class Enemy : MonoBehaviour, ITarget
{
	public enum State
	{
		Move,
		Run,
		Transform,
		Cast
	};
	
	public enum Id
	{
		ZombieBoy,
		ZombieGirl,
		Defender,
		Flyer,
		Summoner,
		Giant,
		Wolf,
		Adult,
		Child,
		MegaBoy,
		MegaGirl,
		MegaDefender,
		MegaFlyer,
		Healer,
		Artist,
		GigaFlyer,
		MegaGiant,
		Crawler,
		GigaGiant,
		Hacker,
		Ghoul
	};
	
	/// <summary>
	/// This must equal the number of Id members (21), because EnemyStatus sizes its arrays with it
	/// and indexes them by (int)Id.
	/// </summary>
	public const int TotalEnemies = 21;
	
	public event Action<Enemy> onDead;
	public event Action<Enemy> onCast;
	
	[SerializeField] private Id _id;
	
	[SerializeField] private LWFObject lwf;
	[SerializeField] private Bar hpBar;
	[SerializeField] private GameObject effectStopPrefab;
	
	private State _state;
	private Rect _hitArea;
	private float[] statusValues;
	private int hp;
	
	private bool isFlying;
	private bool isImmune;
	private bool isEffectImmune;
	private bool isHaste;
	private bool isStopped;
	private bool isStunned;
	
	private int curveDirection;
	private float curveSpeed;
	private float curveVelocity;
	private float curveLimit;
	
	private float goalX;
	private float escalatingTime;
	
	private Vector3 movement;
	private Vector3 hitAreaPositioning;
	private Vector3 hitPointPositioning;
	
	public void Initialize(Enemy.Id id)
	{
		_id = id;
		// Animation assets are numbered from 1, so Id 0 (ZombieBoy) loads "enemy 1" and Ghoul (20)
		// loads "enemy 21".
		lwf.GetComponent<LWFLoader>().Load("enemy " + ((int)id + 1));
		// On a fresh component _state already defaults to Move, so the setter's change check skips
		// GotoAndPlayMovie here.
		state = State.Move;
		_hitArea = new Rect(transform.position, EnemyStatus.GetSize(id));
		// Keeps the bar's x and places it 0.1 above the top of the hit area, measured from the
		// enemy's origin.
		hpBar.transform.position = new Vector3(hpBar.transform.position.x, _hitArea.height + 0.1f);
		
		// Copies the stats in Status order, so statusValues[0..3] hold Hp, Damage, Speed and Gold,
		// which is what the properties below read by index.
		statusValues = new float[EnemyStatus.TotalStatus];
		for (int i = 0; i < EnemyStatus.TotalStatus; i++)
			statusValues[i] = EnemyStatus.GetStatusValue(id, (EnemyStatus.Status)i);
		
		hp = maxHp;
		
		isFlying = EnemyStatus.IsFlying(id);
		isImmune = false;
		isEffectImmune = id == Id.Defender || id == Id.MegaDefender || id == Id.Crawler;
		isHaste = false;
		
		// Flyers travel to the left screen edge, while ground enemies stop 2 units inside it, on
		// the same x line that targetable uses.
		goalX = isFlying ? -MainCamera.GetHalfWidth() : -MainCamera.GetHalfWidth() + 2;
		escalatingTime = 0;
		
		// speed rolls a new 0.8–1.2 factor each time it is read, so each enemy gets its own pace.
		// Move subtracts this vector, so a positive x moves the enemy left. For example, a base of
		// 0.015 with a roll of 1.1 moves 0.0165 times the width scale per call.
		movement = new Vector3(speed * MainCamera.GetWidthScale(), 0);
		// The hit rect is centred horizontally on the transform with its bottom at transform y.
		// The hit point sits at mid-height.
		hitAreaPositioning = new Vector3(-_hitArea.width / 2, 0);
		hitPointPositioning = new Vector3(0, _hitArea.height / 2);
		
		// Casters schedule their first OnCast after a random delay, and OnCast then schedules the
		// next one. Artist starts hidden, GigaFlyer starts its vertical wave, and Ghoul waits for
		// its transform animation event.
		switch (id)
		{
			case Id.Summoner:
				float time = Random.GetFloat(8f, 16f);
				Invoke("OnCast", time);
				break;
			case Id.Healer:
				time = Random.GetFloat(6f, 12f);
				Invoke("OnCast", time);
				break;
			case Id.Artist:
				Hide();
				break;
			case Id.Hacker:
				time = Random.GetFloat(5f, 10f);
				Invoke("OnCast", time);
				break;
			case Id.GigaFlyer:
				SetCurve(Random.GetDirection());
				curveSpeed = Random.GetFloat(0.04f, 0.06f);
				// The wave starts at full speed in the chosen direction, not from rest.
				curveVelocity = curveDirection * curveSpeed;
				break;
			case Id.Ghoul:
				lwf.AddEventHandler("transformComplete", OnTransformComplete);
				break;
		}
	}
	
	/// <summary>
	/// Invoke callbacks can only be cancelled by name, and these names cover every method this
	/// class schedules.
	/// </summary>
	private void OnDestroy()
	{
		lwf.ClearEventHandler("castComplete");
		lwf.ClearEventHandler("transformComplete");
		CancelInvoke("Hide");
		CancelInvoke("OnReveal");
		CancelInvoke("OnCast");
		CancelInvoke("OnSpeedUpEnd");
		CancelInvoke("OnStunEnd");
		CancelInvoke("OnStopEnd");
	}
	
	/// <summary>
	/// Sets health to zero and raises onDead at once, with no blood sound or HP bar update, unlike
	/// a lethal ReduceHp.
	/// </summary>
	public void Kill()
	{
		hp = 0;
		onDead(this);
	}
	
	public Id id
	{
		get { return _id; }
	}
	
	/// <summary>
	/// The animation restarts only on a real change. The movie label is the enum name in lower
	/// case, e.g. Transform plays "transform".
	/// </summary>
	public State state
	{
		get { return _state; }
		set
		{
			if (_state != value)
			{
				_state = value;
				
				lwf.GotoAndPlayMovie("_root.mc", value.ToString().ToLower());
			}
		}
	}
	
	public int maxHp
	{
		get { return (int)statusValues[0]; }
	}
	
	public int damage
	{
		get { return (int)statusValues[1]; }
	}
	
	public float speed
	{
		// Each read gives a new random value. This class reads it only when building the movement
		// vector in Initialize and OnSpeedUpEnd.
		get { return statusValues[2] * Random.GetFloat(0.8f, 1.2f); }
	}
	
	public int gold
	{
		get { return (int)statusValues[3]; }
	}
	
	public int bloodType
	{
		// Picks one of the two numbers listed for the kind. Every declared Id has a case, so the
		// default of 1 is reached only by an integer cast outside the enum.
		get
		{
			switch (id)
			{
				case Id.ZombieBoy:
				case Id.ZombieGirl:
				case Id.Defender:
				case Id.Summoner:
				case Id.Giant:
				case Id.Adult:
				case Id.Child:
					return Random.GetInteger(1, 2);
				case Id.Flyer:
					return Random.GetInteger(3, 4);
				case Id.Wolf:
					return Random.GetInteger(9, 10);
				case Id.MegaBoy:
				case Id.MegaGirl:
				case Id.MegaDefender:
				case Id.Healer:
				case Id.Artist:
				case Id.MegaGiant:
				case Id.Crawler:
				case Id.GigaGiant:
				case Id.Hacker:
				case Id.Ghoul:
					return Random.GetInteger(5, 6);
				case Id.MegaFlyer:
				case Id.GigaFlyer:
					return Random.GetInteger(7, 8);
				default:
					return 1;
			}
		}
	}
	
	public void Move()
	{
		// While stopped or stunned the enemy stays put, including its vertical wave.
		if (isStopped || isStunned)
			return;
		
		// Because position -= movement and movement.y is -curveVelocity, y rises by curveVelocity
		// each call. Direction 1 climbs toward a limit of 3.4–4 and direction -1 falls toward
		// 1.5–2.1.
		if (id == Id.GigaFlyer)
		{
			movement.y = -curveVelocity;
			
			// Velocity ramps by a tenth of curveSpeed per call until it passes curveSpeed in
			// magnitude, then holds until y crosses the limit and the direction flips. With
			// curveSpeed 0.05, a flip from +0.055 takes about 22 calls of -0.005 to pass -0.05.
			if ((curveDirection == -1 && curveVelocity >= -curveSpeed) ||
				(curveDirection == 1 && curveVelocity <= curveSpeed))
			{
				curveVelocity += curveDirection * (curveSpeed / 10);
			}
			else if ((curveDirection == -1 && transform.position.y < curveLimit) ||
				(curveDirection == 1 && transform.position.y > curveLimit))
			{
				SetCurve(curveDirection * -1);
			}
		}
		
		transform.position -= movement;
	}

	public void SpeedUp(float multiplier, float time)
	{
		// Haste does not stack: a second call only restarts the timer with the new duration, and
		// the multiplier stays applied once.
		if (isHaste)
		{
			CancelInvoke("OnSpeedUpEnd");
		}
		else
		{
			movement *= multiplier;
		}
		
		isHaste = true;
		Invoke("OnSpeedUpEnd", time);
	}
	
	/// <summary>
	/// Picks the y turning point for the new direction: low (1.5–2.1) when heading down, high
	/// (3.4–4) when heading up.
	/// </summary>
	private void SetCurve(int direction)
	{
		curveDirection = direction;
		
		if (curveDirection == -1)
		{
			curveLimit = Random.GetFloat(1.5f, 2.1f);
		}
		else
		{
			curveLimit = Random.GetFloat(3.4f, 4f);
		}
	}
	
	public bool IsFlying()
	{
		return isFlying;
	}
	
	public bool IsEffectImmune()
	{
		return isEffectImmune;
	}
	
	public void SetDepth(float depth)
	{
		// Greater depth gives a lower sorting order, so it draws behind. For example, depth 0.25
		// gives order -25 for the body and -24 for its HP bar, which draws just above it.
		int order = (int)(depth * -100);
		
		lwf.sortingOrder = order;
		hpBar.sortingOrder = order + 1;
	}
	
	public bool GoalReached()
	{
		return transform.position.x <= goalX;
	}
	
	public bool IsDead()
	{
		return hp <= 0;
	}
	
	public void IncreaseHp(int value)
	{
		// Heals are capped at maxHp. For example, hp 80 of 100 healed by 30 becomes 100, and the
		// bar shows 1.
		hp += value;
		
		if (hp > maxHp)
			hp = maxHp;
		
		// Update ui
		hpBar.value = (float)hp / maxHp;
	}
	
	public void ReduceHp(int value)
	{
		hp -= value;
		hpBar.value = (float)hp / maxHp;
		
		// if hp is less than or equal to 0
		if (hp <= 0)
		{
			if (onDead != null) onDead(this);
			Audio.PlaySfx("sfx blood " + Random.GetInteger(1, 3));
		}
		// if enemy is defender or megadefender, and hp is reduced to the half already
		else if (_id == Id.Defender || _id == Id.MegaDefender)
		{
			// This runs only while in Move, so switching to Transform makes the shield break
			// happen once. With maxHp 101, integer division triggers it at hp 50. The enemy also
			// loses effect immunity here, and OnTransformComplete later switches it to Run at 1.5
			// times speed.
			if (state == State.Move && hp <= maxHp / 2)
			{
				state = State.Transform;
				isEffectImmune = false;
				lwf.AddEventHandler("transformComplete", OnTransformComplete);
				
				if (_id == Id.Defender)
					Audio.PlaySfx("sfx enemy shield break 1");
				else if (_id == Id.MegaDefender)
					Audio.PlaySfx("sfx enemy shield break 2");
			}
		}
	}
	
	public void Stun(float duration)
	{
		// Stunning again restarts the timer with the new duration instead of adding to it. The
		// animation pauses until OnStunEnd.
		if (isStunned)
			CancelInvoke("OnStunEnd");
		
		isStunned = true;
		lwf.StopMovie("_root.mc");
		Invoke("OnStunEnd", duration);
	}

	/// <summary>
	/// Stop works on its own flag and timer, separate from stun. The tint is cleared in OnStopEnd,
	/// and the movie resumes only when neither effect is left.
	/// </summary>
	public void Stop(float duration)
	{
		if (isStopped)
			CancelInvoke("OnStopEnd");
		
		isStopped = true;
		SetTint(0.8f, 0.4f, 1f);
		lwf.StopMovie("_root.mc");
		Invoke("OnStopEnd", duration);
	}

	public bool IsStopped()
	{
		return isStopped;
	}
	
	public bool IsStunned()
	{
		return isStunned;
	}

	public bool targetable
	{
		// An enemy can't be targeted once it is within 2 units of the left edge, or while Hide has
		// made it immune.
		get { return transform.position.x >= -MainCamera.GetHalfWidth() + 2 && !isImmune; }
	}
	
	public Rect hitArea
	{
		get
		{
			// Moves the cached rect to the current transform on every read, so callers always get
			// the current bounds.
			_hitArea.position = transform.position + hitAreaPositioning;
			return _hitArea;
		}
	}
	
	public Vector2 hitPoint
	{
		get { return transform.position + hitPointPositioning; }
	}
	
	public Vector2 position
	{
		get { return transform.position; }
	}
	
	private void Hide()
	{
		// Hide and OnReveal call each other in a loop: 5 seconds half-transparent and
		// untargetable, then visible for 5–10 seconds.
		isImmune = true;
		SetAlpha(0.5f);
		Invoke("OnReveal", 5f);
	}
	
	private void SetAlpha(float value)
	{
		lwf.SetAlphaMovie("_root.mc", value, false);
	}
	
	private void SetTint(float r, float g, float b)
	{
		lwf.SetColorTransform(new ColorTransform(r, g, b, 1, 0, 0, 0, 0));
	}
	
	private void OnCastComplete(Movie movie, Button button)
	{
		// Returns to Move, reports the cast through onCast, then removes the handler so that the
		// next OnCast registers a fresh one.
		state = State.Move;
		onCast(this);
		
		lwf.ClearEventHandler("castComplete");
	}
	
	private void OnCast()
	{
		// A stunned or stopped caster skips this cast, but the next one is still scheduled below.
		if (!isStunned && !isStopped)
		{
			state = State.Cast;
			
			if (_id != Id.Hacker)
				Audio.PlaySfx("sfx enemy cast");
			
			lwf.AddEventHandler("castComplete", OnCastComplete);
		}
		
		// Each cast adds 3 seconds to later delays. For example, a Summoner's second cast comes
		// 8–16+3 seconds after the first, and its third 8–16+6 after that.
		escalatingTime += 3f;
		
		switch (id)
		{
			case Id.Summoner:
				float time = Random.GetFloat(8f, 16f) + escalatingTime;
				Invoke("OnCast", time);
				break;
			case Id.Healer:
				time = Random.GetFloat(6f, 12f) + escalatingTime;
				Invoke("OnCast", time);
				break;
			case Id.Hacker:
				time = Random.GetFloat(5f, 10f) + escalatingTime;
				Invoke("OnCast", time);
				break;
		}
	}
	
	/// <summary>
	/// Ghoul uses this from the start, and the two shield kinds use it after the shield breaks. The
	/// 1.5 factor is applied on top of any active haste.
	/// </summary>
	private void OnTransformComplete(Movie movie, Button button)
	{
		state = State.Run;
		movement *= 1.5f;
		
		lwf.ClearEventHandler("transformComplete");
	}
	
	private void OnStunEnd()
	{
		isStunned = false;
		
		if (!isStopped) lwf.PlayMovie("_root.mc");
	}
	
	private void OnStopEnd()
	{
		isStopped = false;
		SetTint(1f, 1f, 1f);
		
		if (!isStunned) lwf.PlayMovie("_root.mc");
	}
	
	private void OnSpeedUpEnd()
	{
		isHaste = false;
		// Rebuilds movement from the base speed with a new random roll, then reapplies the Run
		// factor so a transformed enemy keeps its boost.
		movement = new Vector3(speed * MainCamera.GetWidthScale(), 0);
		if (state == State.Run) movement *= 1.5f;
	}
	
	private void OnReveal()
	{
		isImmune = false;
		SetAlpha(1f);
		Invoke("Hide", Random.GetFloat(5f, 10f));
	}
}
