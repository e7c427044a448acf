/*
 * Loads each ability's name, description, cooldown and unlocking stage from the XML resource into
 * static arrays indexed by Id, and keeps a separate saved array of unlock flags. LoadData must run
 * before any button starts or any static getter is used, and New or Load must run before the
 * Id-based IsUnlocked, Unlock or Save. Each button instance, when clicked, disables itself, shows
 * a full cooldown overlay and raises onActivate. The countdown only begins once StartCooldown is
 * called, which schedules OnCooldownComplete. The static Get methods derive effect values from
 * fixed base numbers adjusted by UpgradeTree tiers.
 */
using System.Xml.Linq;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class Ability : MonoBehaviour
{
    /// <summary>
    /// Enum values double as array indices, so their order must match the order of ability elements
    /// in the XML, and their count must equal TotalAbility.
    /// </summary>
    public enum Id { Bomb, Stop, Missile };
    public const int TotalAbility = 3;
    private static string[] nameList;
    private static string[] descriptionList;
    private static float[] cooldownList;
    private static int[] unlockingStageList;
    private static bool[] isUnlockedList;

    [SerializeField]
    private Id id;
    [SerializeField]
    private Image cooldownDisplay;
    [SerializeField]
    private GameObject lockedDisplay;
    private Button button;
    private float cooldown;
    private bool onCooldown;
    private bool isUnlocked;
    public event System.Action<Id> onActivate;
    private float activationTime;

    public static void LoadData()
    {
        nameList = new string[TotalAbility];
        descriptionList = new string[TotalAbility];
        cooldownList = new float[TotalAbility];
        unlockingStageList = new int[TotalAbility];

        TextAsset text = (TextAsset)Resources.Load("XML/Ability");
        XDocument xml = XDocument.Parse(text.text);
        var abilityElements = xml.Root.Elements("ability");
        for(int i = 0; i < TotalAbility; i++)
        {
            // ElementAt throws if the XML holds fewer than TotalAbility ability elements, and a
            // missing child element leaves Element returning null before Value is read.
            XElement abilityElem = abilityElements.ElementAt(i);
            nameList[i] = abilityElem.Element("name").Value.Trim();
            descriptionList[i] = abilityElem.Element("description").Value.Trim();
            // Invariant culture keeps a decimal point like "1.5" parsing the same on every device
            // locale; the unlocking stage uses the current culture instead.
            cooldownList[i] = float.Parse(abilityElem.Element("cooldown").Value, CultureInfo.InvariantCulture);
            unlockingStageList[i] = int.Parse(abilityElem.Element("unlockingstage").Value);
        }
    }

    public static void New()
    {
        isUnlockedList = new bool[TotalAbility];
        for(int i = 0; i < TotalAbility; i++)
        {
            isUnlockedList[i] = false;
        }
    }

    public static void Load()
    {
        // The array is replaced by whatever was stored under this key, so its length is whatever
        // was last saved.
        isUnlockedList = PlayerPrefsX.GetBoolArray("ability_is_unlocked");
    }

    public static void Save()
    {
        PlayerPrefsX.SetBoolArray("ability_is_unlocked", isUnlockedList);
    }

    private void Start()
    {
        button = GetComponent<Button>();
        // Base cooldown from the XML, reduced below by the tier 2 upgrade; for example, a base of
        // 20 with an upgrade value of 5 gives 15.
        cooldown = cooldownList[(int)id];
        onCooldown = false;
        // The button's own unlocked state comes from stage progress, not from the saved
        // isUnlockedList.
        isUnlocked = Stage.IsUnlocked(unlockingStageList[(int)id]);

        button.interactable = isUnlocked;
        lockedDisplay.SetActive(!isUnlocked);
        if(isUnlocked)
        {
            // The listener is only attached when unlocked, so a locked button never calls
            // Activate.
            button.onClick.AddListener(Activate);
        }

        if(id == Id.Bomb)
        {
            // The bomb's Text child stays hidden until Activate shows it, and StartCooldown hides
            // it again.
            transform.FindChild("Text").gameObject.SetActive(false);
        }

        switch(id)
        {
            case Id.Bomb:
                if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability1, 2))
                {
                    cooldown -= UpgradeTree.GetValue(UpgradeTree.Branch.Ability1, 2);
                }
                break;

            case Id.Stop:
                if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability2, 2))
                {
                    cooldown -= UpgradeTree.GetValue(UpgradeTree.Branch.Ability2, 2);
                }
                break;

            case Id.Missile:
                if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability3, 2))
                {
                    cooldown -= UpgradeTree.GetValue(UpgradeTree.Branch.Ability3, 2);
                }
                break;
        }
    }

    private void FixedUpdate()
    {
        if(onCooldown)
        {
            // The fill drains from 1 to 0 over the cooldown; with a cooldown of 15, six seconds
            // after activation it is 1 - 6/15 = 0.6.
            cooldownDisplay.fillAmount = 1 - (Time.fixedTime - activationTime) / cooldown;
        }
    }

    /// <summary>
    /// onCooldown stays false here, so the overlay holds at full until StartCooldown starts the
    /// drain.
    /// </summary>
    private void Activate()
    {
        button.interactable = false;
        cooldownDisplay.gameObject.SetActive(true);
        cooldownDisplay.fillAmount = 1;
        if(id == Id.Bomb)
        {
            transform.FindChild("Text").gameObject.SetActive(true);
        }
        onActivate(id);
    }

    /// <summary>
    /// activationTime is read with Time.fixedTime, the same clock FixedUpdate uses, so the fill
    /// starts exactly at 1.
    /// </summary>
    public void StartCooldown()
    {
        activationTime = Time.fixedTime;
        onCooldown = true;
        if(id == Id.Bomb)
        {
            transform.FindChild("Text").gameObject.SetActive(false);
        }
        Invoke("OnCooldownComplete", cooldown);
    }

    private void OnCooldownComplete()
    {
        onCooldown = false;
        button.interactable = true;
        cooldownDisplay.gameObject.SetActive(false);
        Audio.PlaySfx("sfx ability ready", false);
    }

    public bool IsUnlocked()
    {
        return isUnlocked;
    }

    /// <summary>
    /// Cancels the pending completion and runs it now, re-enabling the button and hiding the
    /// overlay at once.
    /// </summary>
    public void RefreshCooldown()
    {
        CancelInvoke("OnCooldownComplete");
        OnCooldownComplete();
    }

    public static string GetName(Id id)
    {
        return nameList[(int)id];
    }

    public static string GetDescription(Id id)
    {
        return descriptionList[(int)id];
    }

    public static float GetCooldown(Id id)
    {
        return cooldownList[(int)id];
    }

    public static int GetUnlockingStage(Id id)
    {
        return unlockingStageList[(int)id];
    }

    public static bool IsUnlocked(Id id)
    {
        return isUnlockedList[(int)id];
    }

    public static void Unlock(Id id)
    {
        isUnlockedList[(int)id] = true;
    }

    public static int GetBombDamage()
    {
        // Base 75 scaled by a factor between 0.8 and 1.2 and truncated; a factor of 1.1 gives
        // 82.5, which becomes 82. The tier 3 multiplier is then applied and truncated again.
        int damage = (int)(75 * Random.GetFloat(0.8f, 1.2f));
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability1, 3))
        {
            damage = (int)(damage * UpgradeTree.GetValue(UpgradeTree.Branch.Ability1, 3));
        }
        return damage;
    }

    public static Vector2 GetBombRadius()
    {
        // The area is twice as wide as it is tall, and the tier 1 value scales both axes equally.
        Vector2 radius = new Vector2(1.6f, 0.8f);
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability1, 1))
        {
            radius *= UpgradeTree.GetValue(UpgradeTree.Branch.Ability1, 1);
        }
        return radius;
    }

    public static float GetBombStunDuration()
    {
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability1, 4))
        {
            return UpgradeTree.GetValue(UpgradeTree.Branch.Ability1, 4);
        }
        return 0;
    }

    public static float GetStopDuration()
    {
        // Base of 2 seconds, with the tier 1 and tier 3 values added on top of each other.
        float duration = 2;
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability2, 1))
        {
            duration += UpgradeTree.GetValue(UpgradeTree.Branch.Ability2, 1);
        }
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability2, 3))
        {
            duration += UpgradeTree.GetValue(UpgradeTree.Branch.Ability2, 3);
        }
        return duration;
    }

    public static int GetStopDeathChance()
    {
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability2, 4))
        {
            // The upgrade value is truncated to a whole number.
            return (int)UpgradeTree.GetValue(UpgradeTree.Branch.Ability2, 4);
        }
        return 0;
    }

    public static int GetMissileDamage()
    {
        // Same random spread and truncation as the bomb, from a base of 400.
        int damage = (int)(400 * Random.GetFloat(0.8f, 1.2f));
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability3, 3))
        {
            damage = (int)(damage * UpgradeTree.GetValue(UpgradeTree.Branch.Ability3, 3));
        }
        return damage;
    }

    public static Vector2 GetMissileRadius()
    {
        Vector2 radius = new Vector2(1.9f, 0.8f);
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability3, 1))
        {
            radius *= UpgradeTree.GetValue(UpgradeTree.Branch.Ability3, 1);
        }
        return radius;
    }

    public static int GetMissileCount()
    {
        // Three missiles, plus the truncated tier 4 value when that tier is upgraded.
        int missiles = 3;
        if(UpgradeTree.IsUpgraded(UpgradeTree.Branch.Ability3, 4))
        {
            missiles += (int)UpgradeTree.GetValue(UpgradeTree.Branch.Ability3, 4);
        }
        return missiles;
    }
}
