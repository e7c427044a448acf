/*
 * Holds achievement definitions read from an XML resource and the player's progress toward each
 * one, indexed 0 to TotalAchievements-1. LoadData fills the fixed text, target and reward tables,
 * and New or Load must create the progress arrays before Submit, Claim or any query runs. Gameplay
 * code reports events through Submit, which accumulates progress, unlocks an entry once its target
 * is reached and raises the two events. Claim later pays the reward into Data's gems, and Save and
 * Load persist only the progress, unlock and claim arrays.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System;

public class Achievement
{
	public enum Type
	{
		Unlock,
		Sum,
		Max
	}

	public const int TotalAchievements = 24;
	
	private static string[] titleList;
	private static string[] descriptionList;
	private static int[] valueList;
	private static int[] rewardList;

	private static int[] currentValueList;
	private static bool[] isUnlockedList;
	private static bool[] isClaimedList;

	/// <summary>
	/// onUnlockedCountChange receives the new total of unlocked entries; onUnlock receives the id
	/// that was just unlocked.
	/// </summary>
	public static event Action<int> onUnlockedCountChange, onUnlock;

	public static void LoadData()
	{
		titleList = new string[TotalAchievements];
		descriptionList = new string[TotalAchievements];
		valueList = new int[TotalAchievements];
		rewardList = new int[TotalAchievements];

		TextAsset text = (TextAsset) Resources.Load("XML/Achievement");
		XDocument document = XDocument.Parse(text.text);

		var achievementTree = document.Root.Elements("achievement");
		for (int i = 0; i < TotalAchievements; i++)
		{
			// Achievement elements are read in document order, so position i in the XML becomes id
			// i.
			XElement child = achievementTree.ElementAt(i);

			titleList[i] = child.Element("title").Value.Trim();
			descriptionList[i] = child.Element("description").Value.Trim();
			valueList[i] = int.Parse(child.Element("value").Value);
			rewardList[i] = int.Parse(child.Element("reward").Value);

			// The {value} placeholder in the description is replaced by the target, so a target of
			// 50 produces text showing 50.
			descriptionList[i] = descriptionList[i].Replace("{value}", valueList[i].ToString());
		}
	}

	public static void New()
	{
		currentValueList = new int[TotalAchievements];
		isUnlockedList = new bool[TotalAchievements];
		isClaimedList = new bool[TotalAchievements];
		
		for (int i = 0; i < TotalAchievements; i++)
		{
			currentValueList[i] = 0;
			isUnlockedList[i] = false;
			isClaimedList[i] = false;
		}
	}
	
	public static void Load()
	{
		currentValueList = PlayerPrefsX.GetIntArray("achievement_current_value");
		isUnlockedList = PlayerPrefsX.GetBoolArray("achievement_is_unlocked");
		isClaimedList = PlayerPrefsX.GetBoolArray("achievement_is_claimed");
	}

	public static void Save()
	{
		PlayerPrefsX.SetIntArray("achievement_current_value", currentValueList);
		PlayerPrefsX.SetBoolArray("achievement_is_unlocked", isUnlockedList);
		PlayerPrefsX.SetBoolArray("achievement_is_claimed", isClaimedList);
	}

	private static void Unlock(int id)
	{
		isUnlockedList[id] = true;
		// Clearing the claim flag makes the reward available to Claim and ClaimAll. Both events
		// fire after the flags are set, so handlers already see the new count.
		isClaimedList[id] = false;
		if (onUnlockedCountChange != null)
		{
			onUnlockedCountChange(GetUnlockedCount());
		}
		if (onUnlock != null)
		{
			onUnlock(id);
		}
	}
	
	public static void Claim(int id)
	{
		isClaimedList[id] = true;
		Data.AddGem(GetReward(id));
	}

	public static void ClaimAll()
	{
		for (int i = 0; i < TotalAchievements; i++)
		{
			if (IsUnlocked(i) && !IsClaimed(i))
			{
				Claim(i);
			}
		}
	}

	/// <summary>
	/// Entries that are already unlocked ignore further submissions. Sum adds value: with target 10
	/// and current 8, submitting 3 gives 11 and unlocks. Max keeps the highest value seen: with
	/// current 7, submitting 5 leaves 7. Unlock ignores value and unlocks at once.
	/// </summary>
	public static void Submit(int id, Type type, int value = 1)
	{
		if (!IsUnlocked(id))
		{
			if (type == Type.Unlock)
			{
				Unlock(id);
			}
			else
			{
				if (type == Type.Sum)
				{
					currentValueList[id] += value;
				}
				else if (type == Type.Max && value >= currentValueList[id])
				{
					currentValueList[id] = value;
				}

				if (currentValueList[id] >= valueList[id])
				{
					Unlock(id);
				}
			}
		}
	}

	public static string GetTitle(int id)
	{
		return titleList[id];
	}

	public static string GetDescription(int id)
	{
		return descriptionList[id];
	}

	public static int GetReward(int id)
	{
		return rewardList[id];
	}

	public static float GetProgress(int id)
	{
		if (IsUnlocked(id))
		{
			return 1;
		}
		// Progress is current over target, so 3 of 10 gives 0.3; unlocked entries report exactly
		// 1.
		return (float) currentValueList[id] / valueList[id];
	}

	public static bool IsUnlocked(int id)
	{
		return isUnlockedList[id];
	}
	
	public static bool IsClaimed(int id)
	{
		return isClaimedList[id];
	}
	
	public static int GetUnlockedCount()
	{
		int count = 0;
		for (int i = 0; i < TotalAchievements; i++)
		{
			if (IsUnlocked(i))
			{
				count++;
			}
		}
		return count;
	}

	public static bool HasUnclaimed()
	{
		for (int i = 0; i < TotalAchievements; i++)
		{
			if (IsUnlocked(i) && !IsClaimed(i))
			{
				return true;
			}
		}
		return false;
	}
}
