/*
 * Upgrade tree of six branches with four purchasable levels each. LoadData reads each level's
 * title, description, value and cost from an XML resource into tables indexed by branch and level,
 * with levels 1..MaxLevel and column 0 unused. levelList holds the player's current level per
 * branch, where 0 means no upgrade; New or Load creates it and Save persists it.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;

public class UpgradeTree
{
	public enum Branch
	{
		Gold,
		Critical,
		Refugee,
		Ability1,
		Ability2,
		Ability3
	}

	public const int TotalBranches = 6;
	public const int MaxLevel = 4;

	private static string[,] titleList;
	private static string[,] descriptionList;
	private static int[,] costList;
	private static float[,] valueList;

	/// <summary>
	/// Indexed by the Branch enum cast to int, so the enum order must match the branch order in the
	/// XML.
	/// </summary>
	private static int[] levelList;

	public static void LoadData()
	{
		titleList = new string[TotalBranches, MaxLevel + 1];
		descriptionList = new string[TotalBranches, MaxLevel + 1];
		costList = new int[TotalBranches, MaxLevel + 1];
		valueList = new float[TotalBranches, MaxLevel + 1];

		TextAsset text = (TextAsset) Resources.Load("XML/UpgradeTree");
		XDocument document = XDocument.Parse(text.text);

		var branchTree = document.Root.Elements("branch");
		for (int i = 0; i < TotalBranches; i++)
		{
			XElement branch = branchTree.ElementAt(i);
			var levelTree = branch.Elements("level");

			for (int j = 1; j <= MaxLevel; j++)
			{
				XElement level = levelTree.ElementAt(j - 1);

				titleList[i, j] = level.Element("title").Value.Trim();
				descriptionList[i, j] = level.Element("description").Value.Trim();
				valueList[i, j] = float.Parse(level.Element("value").Value, CultureInfo.InvariantCulture);
				costList[i, j] = int.Parse(level.Element("cost").Value);

				// The level's value replaces {value} in its description, formatted by
				// float.ToString with the current culture.
				descriptionList[i, j] = descriptionList[i, j].Replace("{value}", valueList[i, j].ToString());
			}
		}
	}

	public static void New()
	{
		levelList = new int[TotalBranches];
		for (int i = 0; i < TotalBranches; i++)
		{
			levelList[i] = 0;
		}
	}
	
	public static void Load()
	{
		levelList = PlayerPrefsX.GetIntArray("upgrade_tree_level");
	}

	public static void Save()
	{
		PlayerPrefsX.SetIntArray("upgrade_tree_level", levelList);
	}

	public static void LevelUp(Branch branch)
	{
		// Calls at MaxLevel leave the level unchanged.
		if (!IsMaxLevel(branch))
		{
			levelList[(int) branch]++;
		}
	}

	public static bool IsMaxLevel(Branch branch)
	{
		return levelList[(int) branch] >= MaxLevel;
	}

	public static void Reset()
	{
		for (int i = 0; i < UpgradeTree.TotalBranches; i++)
		{
			levelList[i] = 0;
		}
	}

	public static bool IsUpgraded(Branch branch, int level)
	{
		// True when the branch has reached at least that level: a branch at level 2 counts levels
		// 1 and 2 as upgraded but not level 3.
		return levelList[(int) branch] >= level;
	}

	public static string GetTitle(Branch branch, int level)
	{
		return titleList[(int) branch, level];
	}

	public static string GetDescription(Branch branch, int level)
	{
		return descriptionList[(int) branch, level];
	}
	
	public static int GetCost(Branch branch, int level)
	{
		return costList[(int) branch, level];
	}

	public static float GetValue(Branch branch, int level)
	{
		return valueList[(int) branch, level];
	}

	public static int GetLevel(Branch branch)
	{
		return levelList[(int) branch];
	}
}
