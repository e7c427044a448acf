/*
 * Holds fixed hero data from the "XML/Hero" resource and per-save progress: unlocked and assigned
 * flags, an upgrade level per status, cooldown end times and a shared skip counter. Values and
 * costs are tables indexed by hero, status and level 0..MaxLevel. Each XML Skill level holds two
 * comma-separated numbers, stored as Skill and SkillChance, so SkillChance has values but no level
 * of its own. Skip costs, unlock stages and cooldown lengths come from TelnotixDataLoader.config.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using System.Collections.Generic;

public class HeroStatus
{
	public enum Status
	{
		Damage,
		FiringSpeed,
		ReloadSpeed,
		AmmoCapacity,
		Skill,
		SkillChance,
	};
	
	/// <summary>
	/// Counts the statuses that have levels and costs (Damage through Skill). SkillChance, the
	/// sixth enum member, exists only in the value table's middle dimension of 6.
	/// </summary>
	public const int TotalStatus = 5;
	public const int MaxLevel = 10;
	
	private static string[] nameList;
	private static string[] descriptionList;
	
	private static string[,] statusTitleList;
	private static string[,] statusDescriptionList;
	private static float[,,] statusValueList;
	private static int[,,] statusCostList;
	private static int[] criticalChanceList;
	
	private static bool[] isUnlockedList;
	private static bool[] isAssignedList;	
	private static int[,] statusLevelList;
	private static DateTime[] cooldownTimeMarkList;
	private static int skipCount;
	
	public static void LoadData()
	{
		nameList = new string[Hero.TotalHeroes];
		descriptionList = new string[Hero.TotalHeroes];
		statusTitleList = new string[Hero.TotalHeroes, TotalStatus];
		statusDescriptionList = new string[Hero.TotalHeroes, TotalStatus];
		// The last dimension of 11 holds levels 0 through MaxLevel inclusive.
		statusValueList = new float[Hero.TotalHeroes, 6, 11];
		statusCostList = new int[Hero.TotalHeroes, TotalStatus, 11];
		criticalChanceList = new int[Hero.TotalHeroes];

		TextAsset file = (TextAsset)Resources.Load("XML/Hero");
		XDocument document = XDocument.Parse(file.text);
		IEnumerable<XElement> heroList = document.Root.Elements("hero");
		
		for (int i = 0; i < Hero.TotalHeroes; i++)
		{
			XElement hero = heroList.ElementAt(i);
			
			nameList[i] = hero.Element("name").Value.Trim();
			descriptionList[i] = hero.Element("description").Value.Trim();
			
			IEnumerable<XElement> statusList = hero.Element("statuslist").Elements("status");
			for (int j = 0; j < TotalStatus; j++)
			{
				XElement status = statusList.ElementAt(j);
				
				statusTitleList[i, j] = status.Element("title").Value.Trim();
				statusDescriptionList[i, j] = status.Element("description").Value.Trim();
				
				IEnumerable<XElement> valueList = status.Element("valuelist").Elements("value");
				for (int k = 0; k <= MaxLevel; k++)
				{
					// Set skill and skill chance values
					if (j == (int)Status.Skill)
					{
						// For example, "2,15" at level k stores 2 as the Skill value and 15 as the
						// SkillChance value for that level.
						string[] values = valueList.ElementAt(k).Value.Split(',');
						
						statusValueList[i, j, k] = float.Parse(values[0], CultureInfo.InvariantCulture);	// Skill
						statusValueList[i, j + 1, k] = float.Parse(values[1], CultureInfo.InvariantCulture);	// Skill chance
					}
					// Set single type of value
					else
					{						
						statusValueList[i, j, k] = float.Parse(valueList.ElementAt(k).Value, CultureInfo.InvariantCulture);
					}
				}
				
				IEnumerable<XElement> costList = status.Element("costlist").Elements("cost");
				// Entry k is the price of reaching level k, so GetStatusCost reads the entry one
				// above the current level.
				for (int k = 0; k <= MaxLevel; k++)
					statusCostList[i, j, k] = int.Parse(costList.ElementAt(k).Value);
			}
			
			criticalChanceList[i] = int.Parse(hero.Element("criticalchance").Value);
		}
	}
	
	public static void New()
	{
		isUnlockedList = new bool[Hero.TotalHeroes];
		isAssignedList = new bool[Hero.TotalHeroes];
		statusLevelList = new int[Hero.TotalHeroes, TotalStatus];
		cooldownTimeMarkList = new DateTime[Hero.TotalHeroes];
		
		for (int i = 0; i < Hero.TotalHeroes; i++)
		{
			isUnlockedList[i] = false;
			isAssignedList[i] = false;
			
			for (int j = 0; j < TotalStatus; j++)
				statusLevelList[i, j] = 0;
			
			// Setting the cooldown end to now makes every hero ready at once.
			cooldownTimeMarkList[i] = DateTime.Now;
		}
		
		// 1st hero is player, so unlock and assign it
		isUnlockedList[0] = true;
		isAssignedList[0] = true;
		
		skipCount = 0;
	}
	
	public static void Load()
	{
		isUnlockedList = new bool[Hero.TotalHeroes];
		isAssignedList = new bool[Hero.TotalHeroes];
		statusLevelList = new int[Hero.TotalHeroes, TotalStatus];
		cooldownTimeMarkList = new DateTime[Hero.TotalHeroes];
		
		for (int i = 0; i < Hero.TotalHeroes; i++)
		{
			isUnlockedList[i] = PlayerPrefsX.GetBool("hero_is_unlocked" + i);
			isAssignedList[i] = PlayerPrefsX.GetBool("hero_is_assigned" + i);
			
			for (int j = 0; j < TotalStatus; j++)
				statusLevelList[i, j] = PlayerPrefsX.GetInt("hero_status_level" + i + "_" + j);
			
			// The end time is stored as the ToBinary value written as a string in Save, and
			// FromBinary restores it.
			cooldownTimeMarkList[i] = DateTime.FromBinary(Convert.ToInt64(PlayerPrefsX.GetString("hero_cooldown_time_mark" + i)));
		}
		
		skipCount = PlayerPrefsX.GetInt("hero_skip_count");
	}
	
	public static void Save()
	{
		for (int i = 0; i < Hero.TotalHeroes; i++)
		{
			PlayerPrefsX.SetBool("hero_is_unlocked" + i, isUnlockedList[i]);
			PlayerPrefsX.SetBool("hero_is_assigned" + i, isAssignedList[i]);
			
			for (int j = 0; j < TotalStatus; j++)
				PlayerPrefsX.SetInt("hero_status_level" + i + "_" + j, statusLevelList[i, j]);

			PlayerPrefsX.SetString("hero_cooldown_time_mark" + i, cooldownTimeMarkList[i].ToBinary().ToString());
		}

		PlayerPrefsX.SetInt("hero_skip_count", skipCount);
	}
	
	public static string GetName(Hero.Id id)
	{
		return nameList[(int)id];
	}
	
	public static string GetDescription(Hero.Id id)
	{
		return descriptionList[(int)id];
	}
	
	public static string GetStatusTitle(Hero.Id id, Status status)
	{
		return statusTitleList[(int)id, (int)status];
	}
	
	public static string GetStatusDescription(Hero.Id id, Status status)
	{
		return statusDescriptionList[(int)id, (int)status];
	}
	
	public static int GetLevel(Hero.Id id, Status status)
	{
		// Skill chance has no level of its own, it follows the skill's level
		int statusCode = (int)status >= 5 ? 4 : (int)status;
		
		return statusLevelList[(int)id, statusCode];
	}
	
	public static void LevelUp(Hero.Id id, Status status)
	{
		if (!IsMaxLevel(id, status))
			statusLevelList[(int)id, (int)status]++;
	}
	
	public static bool IsMaxLevel(Hero.Id id, Status status)
	{
		return statusLevelList[(int)id, (int)status] >= MaxLevel;
	}
	
	public static float GetStatusValue(Hero.Id id, Status status)
	{
		// The level picks the column, so a level-0 hero reads the first value in its XML
		// valuelist.
		return statusValueList[(int)id, (int)status, GetLevel(id, status)];
	}
	
	public static int GetStatusCost(Hero.Id id, Status status)
	{
		// Get next level's cost
		return !IsMaxLevel(id, status)
			? statusCostList[(int)id, (int)status, GetLevel(id, status) + 1] : 0;
	}
	
	public static int GetUnlockingStage(Hero.Id id)
	{
		// Hero 0, the player, is available from stage 1. Other heroes read "npc_unlocking_stage_"
		// plus their index from config.
		return (int)id == 0 ? 1 : (int)TelnotixDataLoader.config.GetNumber("npc_unlocking_stage_" + (int)id);
	}
	
	public static int GetCriticalChance(Hero.Id id)
	{
		return criticalChanceList[(int)id];
	}
	
	public static bool IsUnlocked(Hero.Id id)
	{
		return isUnlockedList[(int)id];
	}
	
	public static bool IsAssigned(Hero.Id id)
	{
		return isAssignedList[(int)id];
	}
	
	public static bool IsCooldownReady(Hero.Id id)
	{
		// Ready once the stored end time is now or earlier, which makes the remaining span zero or
		// negative.
		return GetCooldownLeft(id).TotalSeconds <= 0;
	}
	
	public static TimeSpan GetCooldownLeft(Hero.Id id)
	{
		return cooldownTimeMarkList[(int)id] - DateTime.Now;
	}

	public static int GetSkipCost(Hero.Id id)
	{
		// Cost is base plus increment times skips so far, capped at the limit. For example, base
		// 10, increment 5 and 3 skips give 25, which a limit of 20 lowers to 20.
		int skipCost = (int)TelnotixDataLoader.config.GetNumber("npc_skip_gold_base") +
			(int)TelnotixDataLoader.config.GetNumber("npc_skip_gold_increment") * skipCount;
		int skipLimit = (int)TelnotixDataLoader.config.GetNumber("npc_skip_gold_limit");
		
		if (skipCost > skipLimit)
			skipCost = skipLimit;
		
		return skipCost;
	}
	
	public static void ActivateCooldown(Hero.Id id)
	{
		// Stores an absolute end time: now plus this hero's configured minutes.
		cooldownTimeMarkList[(int)id] = DateTime.Now.AddMinutes(TelnotixDataLoader.config.GetNumber("npc_cooldown_minutes_" + (int)id));
	}

	public static void Unlock(Hero.Id id)
	{
		isUnlockedList[(int)id] = true;
		// Unlocking resets the cooldown so a new hero can be used at once.
		cooldownTimeMarkList[(int)id] = DateTime.Now;
	}
	
	public static void Assign(Hero.Id id)
	{
		isAssignedList[(int)id] = true;
	}
	
	public static void Remove(Hero.Id id)
	{
		isAssignedList[(int)id] = false;
	}
	
	public static void SkipCooldown(Hero.Id id)
	{
		// Clears the cooldown only; the skip counter that raises the price changes through
		// IncreaseSkipCount.
		cooldownTimeMarkList[(int)id] = DateTime.Now;
	}
	
	public static void IncreaseSkipCount()
	{
		skipCount++;
	}
}
