/*
 * Drives a boss enemy whose settings come from an XML resource. A timer loop picks an action and
 * plays its LWF cast animation. The animation's castComplete event returns the boss to idle,
 * notifies onCast and schedules the next cast. Hit points change through IncreaseHp and ReduceHp,
 * and the remaining-hp fraction selects one of four levels that index the per-level summon, tomb,
 * heal and speed-up tables. Stun and Stop each pause the animation, and Stop also holds back
 * casting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using LWF;
using UnityEngine;

public class Boss : MonoBehaviour, ITarget
{
    /// <summary>
    /// Length of actionCharges: one counter for each of the first four Action values, which are the
    /// only ones PickAction can charge.
    /// </summary>
    private const int TotalAction = 4;

    /// <summary>
    /// Number of levels GetHpLevel returns, and the length of every per-level table LoadData fills.
    /// </summary>
    private const int TotalHpLevel = 4;

    [SerializeField]
    private LWFObject lwf;

    private State _state;

    private Action _action;

    private string _name;

    private int _maxHp;

    private float actionSpeed;

    private int baseCharge;

    private int[] summonCountList;

    private float[] tombRangeList;

    private float[] healAmountList;

    private float[] speedUpDurationList;

    private float summonInterval;

    private int tombHp;

    private float tombInterval;

    private float speedUpMultiplier;

    private Vector2 size;

    private Vector2 tombSize;

    private int hp;

    /// <summary>
    /// Per-action counters indexed by (int)Action. Each cast adds 1 to all of them, and picking an
    /// action spends 4 from its own counter.
    /// </summary>
    private int[] actionCharges;

    private bool isStopped;

    private bool isStunned;

    /// <summary>
    /// Makes the first pick Summon, with no charge check or cost.
    /// </summary>
    private bool isFirstAction;

    private Rect _hitArea;

    private Vector3 hitAreaPositioning;

    private Vector3 hitPointPositioning;

    public event Action<int> onHpChanged;

    public event Action<Boss> onCast;

    public event Action<Boss> onDead;

    /// <summary>
    /// Reads XML/Boss from Resources. Decimals are parsed with the invariant culture, so a '.'
    /// separator works under any system locale. A missing element makes .Value throw.
    /// </summary>
    private void LoadData()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("XML/Boss");
        XDocument xDocument = XDocument.Parse(textAsset.text);
        _name = xDocument.Root.Element("name").Value;
        _maxHp = int.Parse(xDocument.Root.Element("hp").Value);
        actionSpeed = float.Parse(xDocument.Root.Element("actionspeed").Value, CultureInfo.InvariantCulture);
        baseCharge = int.Parse(xDocument.Root.Element("basecharge").Value);
        summonInterval = float.Parse(xDocument.Root.Element("summoninterval").Value, CultureInfo.InvariantCulture);
        tombHp = int.Parse(xDocument.Root.Element("tombhp").Value);
        tombInterval = float.Parse(xDocument.Root.Element("tombinterval").Value, CultureInfo.InvariantCulture);
        speedUpMultiplier = float.Parse(xDocument.Root.Element("speedupmultiplier").Value, CultureInfo.InvariantCulture);
        float x = float.Parse(xDocument.Root.Element("width").Value, CultureInfo.InvariantCulture);
        float y = float.Parse(xDocument.Root.Element("height").Value, CultureInfo.InvariantCulture);
        size = new Vector2(x, y);
        x = float.Parse(xDocument.Root.Element("tombwidth").Value, CultureInfo.InvariantCulture);
        y = float.Parse(xDocument.Root.Element("tombheight").Value, CultureInfo.InvariantCulture);
        tombSize = new Vector2(x, y);
        // Each list takes the first four value children, so every list element needs at least four
        // or ElementAt throws. Entry n applies at hp level n, and extra entries are ignored.
        summonCountList = new int[TotalHpLevel];
        IEnumerable<XElement> values = xDocument.Root.Element("summoncount").Elements("value");
        for (int i = 0; i < TotalHpLevel; i++)
        {
            summonCountList[i] = int.Parse(values.ElementAt(i).Value);
        }
        tombRangeList = new float[TotalHpLevel];
        values = xDocument.Root.Element("tombrange").Elements("value");
        for (int j = 0; j < TotalHpLevel; j++)
        {
            tombRangeList[j] = float.Parse(values.ElementAt(j).Value, CultureInfo.InvariantCulture);
        }
        healAmountList = new float[TotalHpLevel];
        values = xDocument.Root.Element("healamount").Elements("value");
        for (int k = 0; k < TotalHpLevel; k++)
        {
            healAmountList[k] = float.Parse(values.ElementAt(k).Value, CultureInfo.InvariantCulture);
        }
        speedUpDurationList = new float[TotalHpLevel];
        values = xDocument.Root.Element("speedupduration").Elements("value");
        for (int l = 0; l < TotalHpLevel; l++)
        {
            speedUpDurationList[l] = float.Parse(values.ElementAt(l).Value, CultureInfo.InvariantCulture);
        }
    }

    private void Start()
    {
        LoadData();
        isFirstAction = true;
        // maxHp is filled by LoadData, so LoadData must run before this line.
        hp = maxHp;
        actionCharges = new int[TotalAction];
        for (int i = 0; i < TotalAction; i++)
        {
            actionCharges[i] = baseCharge;
        }
        // Only the size matters here, because the hitArea getter moves the rect on every read.
        _hitArea = new Rect(transform.position, size);
        // Centers the box horizontally on the transform with its bottom edge at the transform, and
        // puts the hit point at the box's middle height.
        hitAreaPositioning = new Vector3(-_hitArea.width / 2f, 0f);
        hitPointPositioning = new Vector3(0f, _hitArea.height / 2f);
        lwf.AddEventHandler("castComplete", OnCastComplete);
        lwf.AddEventHandler("deadComplete", OnDeadComplete);
    }

    private void OnDestroy()
    {
        lwf.RemoveEventHandler("castComplete", 0);
        lwf.RemoveEventHandler("deadComplete", 0);
    }

    /// <summary>
    /// While stopped, the cast is not dropped; it is retried after a random 0.8 to 1.2 times
    /// actionSpeed.
    /// </summary>
    public void Cast()
    {
        if (isStopped)
        {
            Invoke("Cast", Random.GetFloat(0.8f, 1.2f) * actionSpeed);
            return;
        }
        // Setting action switches to the cast animation, and the rest of the cast continues in
        // OnCastComplete.
        action = PickAction();
        // Counters grow after the pick. With baseCharge 4, the free first Summon leaves every
        // counter at 5. If cast 2 picks Heal, Heal drops to 1 and then rises to 2, while the
        // others reach 6.
        for (int i = 0; i < TotalAction; i++)
        {
            actionCharges[i]++;
        }
    }

    /// <summary>
    /// Handles the LWF castComplete event. It goes idle, notifies onCast while action still holds
    /// the finished action, and schedules the next Cast unless the action was Roar, which ends the
    /// loop.
    /// </summary>
    private void OnCastComplete(LWF.Movie movie, LWF.Button button)
    {
        state = State.Idle;
        onCast(this);
        if (action != Action.Roar)
        {
            Invoke("Cast", Random.GetFloat(0.8f, 1.2f) * actionSpeed);
        }
    }

    private void OnDeadComplete(LWF.Movie movie, LWF.Button button)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The first call returns Summon. Later calls draw indices from Random.GetInteger(0, 3) until
    /// one has a counter of at least 4, then spend 4 from it.
    /// </summary>
    private Action PickAction()
    {
        if (isFirstAction)
        {
            isFirstAction = false;
            return Action.Summon;
        }
        int result;
        do
        {
            result = Random.GetInteger(0, 3);
        }
        while (actionCharges[result] < 4);
        actionCharges[result] -= 4;
        return (Action)result;
    }

    /// <summary>
    /// Stun and Stop both pause the same movie, so each end resumes playback only if the other
    /// effect is no longer active.
    /// </summary>
    private void StunEnd()
    {
        isStunned = false;
        if (!isStopped)
        {
            lwf.PlayMovie("_root.mc");
        }
    }

    private void StopEnd()
    {
        isStopped = false;
        // Resets the tint that Stop applied back to neutral white.
        SetTint(1f, 1f, 1f);
        if (!isStunned)
        {
            lwf.PlayMovie("_root.mc");
        }
    }

    public void SetDepth(float depth)
    {
        // A higher depth gives a lower sorting order, which draws the boss further back. For
        // example, depth 1.234 gives -123 after truncation.
        int order = (int)(depth * -100f);
        lwf.sortingOrder = order;
    }

    private void SetTint(float r, float g, float b)
    {
        lwf.SetColorTransform(new ColorTransform(r, g, b, 1f, 0f, 0f, 0f, 0f));
    }

    /// <summary>
    /// Maps hp/maxHp to 0..3 with strict thresholds. With maxHp 1000: 750 hp is exactly 0.75, so
    /// level 1; 600 gives 1; 250 gives 3; 0 gives 3.
    /// </summary>
    private int GetHpLevel()
    {
        float ratio = (float)hp / maxHp;
        if (ratio > 0.75f)
        {
            return 0;
        }
        if (ratio > 0.5f)
        {
            return 1;
        }
        if (ratio > 0.25f)
        {
            return 2;
        }
        return 3;
    }

    public State state
    {
        get
        {
            return _state;
        }
        set
        {
            // Only a real change restarts the animation, at the label named by the lowercased
            // state, so Cast1 plays cast1.
            if (_state != value)
            {
                _state = value;
                lwf.GotoAndPlayMovie("_root.mc", value.ToString().ToLower());
            }
        }
    }

    public Action action
    {
        get
        {
            return _action;
        }
        set
        {
            _action = value;
            // CallTomb and Heal use the Cast1 animation. Every other action uses Cast2 and plays
            // the roar sound 0.2 s later.
            if (value == Action.CallTomb || value == Action.Heal)
            {
                state = State.Cast1;
                return;
            }
            state = State.Cast2;
            Invoke("PlaySfxRoar", 0.2f);
        }
    }

    public int maxHp => _maxHp;

    private void PlaySfxRoar()
    {
        Audio.PlaySfx("sfx boss roar");
    }

    public string GetName()
    {
        return _name;
    }

    public int GetSummonCount()
    {
        return summonCountList[GetHpLevel()];
    }

    public float GetTombRange()
    {
        return tombRangeList[GetHpLevel()];
    }

    public float GetHealAmount()
    {
        return healAmountList[GetHpLevel()];
    }

    public float GetSpeedUpDuration()
    {
        return speedUpDurationList[GetHpLevel()];
    }

    public float GetSummonInterval()
    {
        return summonInterval;
    }

    public float GetTombInterval()
    {
        return tombInterval;
    }

    public float GetSpeedUpMultiplier()
    {
        return speedUpMultiplier;
    }

    public int GetTombHp()
    {
        return tombHp;
    }

    public Vector2 GetTombSize()
    {
        return tombSize;
    }

    public void IncreaseHp(int value)
    {
        hp += value;
        if (hp > maxHp)
        {
            hp = maxHp;
        }
        // Listeners get the capped value: 950 of 1000 healed by 100 reports 1000.
        onHpChanged(hp);
    }

    public void ReduceHp(int value)
    {
        hp -= value;
        // Listeners get the value before it is pinned, so overkill damage reports a negative hp.
        // hp is set to 0 only afterwards.
        onHpChanged(hp);
        if (hp <= 0)
        {
            hp = 0;
            state = State.Dead;
            // Plays the dead animation, whose deadComplete event destroys the object. Cancelling
            // pending Cast calls keeps any new action from starting.
            CancelInvoke("Cast");
            onDead(this);
        }
    }

    /// <summary>
    /// Only stops the movie. Cast checks isStopped, not isStunned, so casting continues during a
    /// stun.
    /// </summary>
    public void Stun(float duration)
    {
        isStunned = true;
        lwf.StopMovie("_root.mc");
        Invoke("StunEnd", duration);
    }

    /// <summary>
    /// Tints the boss purple and stops the movie. Cast then defers itself until StopEnd clears the
    /// flag.
    /// </summary>
    public void Stop(float duration)
    {
        isStopped = true;
        SetTint(0.8f, 0.4f, 1f);
        lwf.StopMovie("_root.mc");
        Invoke("StopEnd", duration);
    }

    public bool IsStunned()
    {
        return isStunned;
    }

    public bool IsStopped()
    {
        return isStopped;
    }

    /// <summary>
    /// A dead boss stays in the scene until deadComplete but already reports as untargetable.
    /// </summary>
    public bool targetable => state != State.Dead;

    public Rect hitArea
    {
        get
        {
            // Recomputed on each read so the box follows the transform. Rect.position is the min
            // corner, which is why half the width is subtracted.
            _hitArea.position = transform.position + hitAreaPositioning;
            return _hitArea;
        }
    }

    public Vector2 hitPoint => transform.position + hitPointPositioning;

    public Vector2 position => transform.position;

    public enum State
    {
        Idle,
        Cast1,
        Cast2,
        Dead
    }

    /// <summary>
    /// Only the first four values index actionCharges; Roar lies outside that range.
    /// </summary>
    public enum Action
    {
        Summon,
        CallTomb,
        Heal,
        SpeedBoost,
        Roar
    }
}
