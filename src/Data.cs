/*
 * Central save-game state: gold, spendable gems, the total of gems ever earned and one-time
 * tutorial flags. New, Load and Save set, read or write these values and then call the same method
 * on each game module, so either New or Load must run before anything reads state. Gold and gem
 * changes notify listeners through events, and gold gains also report to an achievement.
 */
using UnityEngine;
using System;

public class Data
{
	public const int TotalGem = 120;
	
	/// <summary>
	/// gem is the spendable balance; unlockedGem is the running total ever granted, which Reset
	/// copies back into gem.
	/// </summary>
	private static int gold, gem, unlockedGem;
	public static bool objectiveIntroduced, tutorialTeamIntroduced, 
	tutorialUpgradeIntroduced, tutorialHeroAssignmentIntroduced, 
	tutorialShootIntroduced, completionIntroduced, ratingIntroduced;

	public static event Action<int, int> onGoldChange;
	public static event Action<int> onGemChange;

	public static void New()
	{
		gold = 50;
		gem = unlockedGem = 0;

        objectiveIntroduced = false;
        tutorialTeamIntroduced = false;
        tutorialUpgradeIntroduced = false;
        tutorialHeroAssignmentIntroduced = false;
        tutorialShootIntroduced = false;
        completionIntroduced = false;
		ratingIntroduced = false;

        UpgradeTree.New();
		HeroStatus.New();
		EnemyStatus.New();
		RefugeeStatus.New();
		Ability.New();
		Achievement.New();
		Item.New();
		GoldPack.New();
		Stage.New();
		Audio.New();

		// The flag is set here, before any Save runs, and Delete clears only this flag, leaving
		// the stored values in place.
		PlayerPrefsX.SetBool("has_saved_data", true);
	}

	public static void Load()
	{
		gold = PlayerPrefsX.GetInt("gold");
		gem = PlayerPrefsX.GetInt("gem");
		unlockedGem = PlayerPrefsX.GetInt("unlocked_gem");

		objectiveIntroduced = PlayerPrefsX.GetBool("objective_introduced");
		tutorialTeamIntroduced = PlayerPrefsX.GetBool("tutorial_team_introduced");
        tutorialUpgradeIntroduced = PlayerPrefsX.GetBool("tutorial_upgrade_introduced");
        tutorialHeroAssignmentIntroduced = PlayerPrefsX.GetBool("tutorial_hero_assignment_introduced");
        tutorialShootIntroduced = PlayerPrefsX.GetBool("tutorial_shoot_introduced");
        completionIntroduced = PlayerPrefsX.GetBool("completion_introduced");
		ratingIntroduced = PlayerPrefsX.GetBool("rating_introduced");

		UpgradeTree.Load();
		HeroStatus.Load();
		RefugeeStatus.Load();
		EnemyStatus.Load();
		Ability.Load();
		Achievement.Load();
		Item.Load();
		GoldPack.Load();
		Stage.Load();
		Audio.Load();
	}

	public static void Save()
	{
		PlayerPrefsX.SetInt("gold", gold);
		PlayerPrefsX.SetInt("gem", gem);
		PlayerPrefsX.SetInt("unlocked_gem", unlockedGem);

		PlayerPrefsX.SetBool("objective_introduced", objectiveIntroduced);
		PlayerPrefsX.SetBool("tutorial_team_introduced", tutorialTeamIntroduced);
        PlayerPrefsX.SetBool("tutorial_upgrade_introduced", tutorialUpgradeIntroduced);
        PlayerPrefsX.SetBool("tutorial_hero_assignment_introduced", tutorialHeroAssignmentIntroduced);
        PlayerPrefsX.SetBool("tutorial_shoot_introduced", tutorialShootIntroduced);
        PlayerPrefsX.SetBool("completion_introduced", completionIntroduced);
        PlayerPrefsX.SetBool("rating_introduced", ratingIntroduced);

		UpgradeTree.Save();
		HeroStatus.Save();
		RefugeeStatus.Save();
		EnemyStatus.Save();
		Ability.Save();
		Achievement.Save();
		Item.Save();
		GoldPack.Save();
		Stage.Save();
		Audio.Save();
	}

	public static void Delete()
	{
		PlayerPrefsX.SetBool("has_saved_data", false);
	}

	public static bool HasSavedData()
	{
		return PlayerPrefsX.GetBool("has_saved_data");
	}

	public static void AddGold(int value)
	{
        int prev = gold;
        gold += value;
        if (onGoldChange != null)
        {
            onGoldChange(prev, gold);
        }
        // Achievement 22 tracks the highest gold balance, so each gain submits the new total as a
        // Max value.
        Achievement.Submit(22, Achievement.Type.Max, gold);
	}

	public static void SpendGold(int value)
	{
        int prev = gold;
        // Subtracts without a balance check, so the caller must confirm that GetGold covers value.
        gold -= value;
        if (onGoldChange != null)
        {
            onGoldChange(prev, gold);
        }
    }

	public static int GetGold()
	{
		return gold;
	}

	public static void AddGem(int value)
	{
		unlockedGem += value;
		gem += value;
		if (onGemChange != null)
		{
			// Listeners receive the lifetime total, not the spendable balance.
			onGemChange(unlockedGem);
		}
	}
	
	public static void UseGem(int value)
	{
		// An amount larger than the balance is ignored and nothing is deducted: with gem 3, a
		// value of 5 leaves 3.
		if (gem >= value)
		{
			gem -= value;
		}
	}

	public static void Reset()
	{
		// Clearing every upgrade level and setting gem back to unlockedGem returns spent gems: 10
		// earned and 4 spent gives 10 again.
		UpgradeTree.Reset();
		gem = unlockedGem;
	}

	public static int GetGem()
	{
		return gem;
	}

	public static int GetUnlockedGem()
	{
		return unlockedGem;
	}

	public static int GetExtraGoldPercentage()
	{
		return 50;
	}
}
