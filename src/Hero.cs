/*
 * A playable hero that fires through onShoot events, tracks ammo and reloads on a timer, animating
 * upper, lower and reload LWF layers. Initialize must run before any shot or reload, because
 * firing speed, reload time and ammo capacity read the status values it caches from HeroStatus.
 * Each shot spends one ammo, plays the shoot animation and blocks the next shot for firingSpeed
 * seconds. When the shoot animation ends with no ammo left, reloading starts on its own and
 * refills ammo after reloadSpeed seconds.
 */
using System.Collections.Generic;
using LWF;
using UnityEngine;

public class Hero : LWFObject
{
    public enum Id
    {
        Gunner,
        Sniper,
        Rocketeer
    }

    public enum State
    {
        Idle,
        Shoot,
        Reload
    }

    /// <summary>
    /// Five-argument delegate used by onShoot. Inside Hero it hides System.Action, which is why the
    /// other events spell out System.Action.
    /// </summary>
    public delegate void Action<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);

    public const int TotalHeroes = 3;

    [SerializeField]
    private Id _id;

    [SerializeField]
    private LWFObject upperLwfObject;

    [SerializeField]
    private LWFObject lowerLwfObject;

    [SerializeField]
    private LWFObject reloadLwfObject;

    [SerializeField]
    private Transform shootingSpot;

    private State _state;

    private int _ammo;

    private int _criticalChance;

    /// <summary>
    /// HeroStatus values indexed by (int)HeroStatus.Status; the properties below read slots 0 to 5.
    /// </summary>
    private float[] statusValues;

    private int reloadTickCount;

    /// <summary>
    /// True from a shot until firingSpeed seconds later; while set, IsShootReady returns false.
    /// </summary>
    private bool shootDelayed;

    public event Action<Hero, ITarget, Vector2, float, float> onShoot;

    public event System.Action<int> onReloadTick;

    public event System.Action<Hero> onReloadComplete;

    /// <summary>
    /// A Gunner picks its upper weapon asset from its FiringSpeed level: below 5 uses 1, 5 to 9
    /// uses 2, and 10 or more uses 3.
    /// </summary>
    private void Awake()
    {
        if (_id == Id.Gunner)
        {
            int level = HeroStatus.GetLevel(Id.Gunner, HeroStatus.Status.FiringSpeed);
            int value;
            if (level < 5)
            {
                value = 1;
            }
            else if (level < 10)
            {
                value = 2;
            }
            else
            {
                value = 3;
            }
            upperLwfObject.GetComponent<LWFLoader>().Load("hero 1 upper weapon " + value);
        }
    }

    public void Initialize()
    {
        // The upper layer's shootComplete event drives the choice between idle and automatic
        // reload in OnShootComplete.
        upperLwfObject.AddEventHandler("shootComplete", OnShootComplete);
        statusValues = new float[6];
        for (int i = 0; i <= 5; i++)
        {
            statusValues[i] = HeroStatus.GetStatusValue(_id, (HeroStatus.Status)i);
        }
        _criticalChance = HeroStatus.GetCriticalChance(id);
        _ammo = ammoCapacity;
        shootDelayed = false;
        Idle();
    }

    public void Idle()
    {
        state = State.Idle;
    }

    /// <summary>
    /// Aimed shot: one onShoot with no target, the given angle and a fixed final argument of 0.8.
    /// Nothing happens with no ammo.
    /// </summary>
    public void Shoot(float angle)
    {
        if (_ammo > 0)
        {
            onShoot(this, null, shootingPoint, angle, 0.8f);
            Shoot();
        }
    }

    /// <summary>
    /// Raises one onShoot per target, each with a random 0.1 to 0.4 fourth argument, but spends
    /// only one ammo for the whole volley. An empty list still spends one.
    /// </summary>
    public void Shoot(List<ITarget> targetList)
    {
        if (_ammo > 0)
        {
            foreach (ITarget target in targetList)
            {
                onShoot(this, target, shootingPoint, Random.GetFloat(0.1f, 0.4f), 0.1f);
            }
            Shoot();
        }
    }

    private void Shoot()
    {
        shootDelayed = true;
        _ammo--;
        state = State.Shoot;
        // The sound name uses the numeric id, so a Gunner plays "sfx hero shot 0".
        Audio.PlaySfx("sfx hero shot " + (int)id);
        Invoke("ShootDelayComplete", firingSpeed);
    }

    private void ShootDelayComplete()
    {
        shootDelayed = false;
    }

    public void Reload()
    {
        reloadTickCount = 0;
        SetRotation(0f);
        state = State.Reload;
        reloadLwfObject.gameObject.SetActive(true);
        // Ticks every 0.1 s update the reload overlay and onReloadTick until ReloadComplete
        // cancels them after reloadSpeed seconds.
        InvokeRepeating("ReloadTick", 0f, 0.1f);
        Invoke("ReloadComplete", reloadSpeed);
        Audio.PlaySfx("sfx hero reload " + (int)id);
    }

    private void ReloadTick()
    {
        reloadTickCount++;
        // The counter is incremented first, so the first tick reports 0.1 s. With reloadSpeed 2,
        // tick 10 gives elapsed 1.0, frame (int)5.5 + 1 = 6 and a tick value of (int)3.5 = 3.
        float elapsed = reloadTickCount * 0.1f;
        int frameNum = (int)(elapsed / reloadSpeed * 11f) + 1;
        reloadLwfObject.GotoAndStopMovie("mc", frameNum);
        if (onReloadTick != null)
        {
            onReloadTick((int)(elapsed / reloadSpeed * 7f));
        }
    }

    private void ReloadComplete()
    {
        // Ends the repeating ReloadTick that Reload started.
        CancelInvoke("ReloadTick");
        _ammo = ammoCapacity;
        reloadLwfObject.gameObject.SetActive(false);
        Idle();
        if (onReloadComplete != null)
        {
            onReloadComplete(this);
        }
    }

    public void SetRotation(float degree)
    {
        upperLwfObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, degree));
    }

    public bool IsEmptyAmmo()
    {
        return _ammo <= 0;
    }

    public bool IsShootReady()
    {
        if (!shootDelayed)
        {
            return !IsEmptyAmmo();
        }
        return false;
    }

    /// <summary>
    /// Runs when the shoot animation finishes: idle if ammo remains, otherwise start a reload.
    /// </summary>
    private void OnShootComplete(Movie movie, Button button)
    {
        if (_ammo > 0)
        {
            Idle();
        }
        else
        {
            Reload();
        }
    }

    public Id id => _id;

    public State state
    {
        get
        {
            return _state;
        }
        set
        {
            // Only a change restarts both the upper and lower animations, at the label named by
            // the lowercased state.
            if (_state != value)
            {
                _state = value;
                upperLwfObject.GotoAndPlayMovie("mc", value.ToString().ToLower());
                lowerLwfObject.GotoAndPlayMovie("mc", value.ToString().ToLower());
            }
        }
    }

    /// <summary>
    /// Rolled on every read with a 0.8 to 1.2 multiplier and truncated, so a base of 10 gives 8 to
    /// 12.
    /// </summary>
    public int damage => (int)(statusValues[0] * Random.GetFloat(0.8f, 1.2f));

    public float firingSpeed => statusValues[1];

    public float reloadSpeed => statusValues[2];

    public int ammoCapacity => (int)statusValues[3];

    public float skillValue => statusValues[4];

    public int skillChance => (int)statusValues[5];

    public int ammo => _ammo;

    public Vector2 shootingPoint => shootingSpot.position;

    public int criticalChance
    {
        get
        {
            return _criticalChance;
        }
        set
        {
            _criticalChance = value;
        }
    }
}
