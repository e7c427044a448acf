/*
 * Reads fixed data for each enemy kind from the "XML/Enemy" resource into static arrays indexed by
 * (int)Enemy.Id, and keeps a flag per kind showing whether the player has been introduced to it.
 * LoadData must run before any getter or any Enemy.Initialize. New or Load must run before
 * IsIntroduced or Introduce, and Save writes the flags through PlayerPrefsX.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;

public class EnemyStatus
{
	public enum Status
	{
		Hp,
		Damage,
		Speed,
		Gold,
	};
	
	public const int TotalStatus = 4;
	private static string[] nameList;
	private static string[] descriptionList;
	private static string[] abilityList;
	private static string[] infoList;
	private static float[,] statusValuesList;
	private static Vector2[] sizeList;
	
	private static bool[] isIntroducedList;
	
	public static void LoadData()
	{
		nameList = new string[Enemy.TotalEnemies];
		descriptionList = new string[Enemy.TotalEnemies];
		abilityList = new string[Enemy.TotalEnemies];
		infoList = new string[Enemy.TotalEnemies];
		statusValuesList = new float[Enemy.TotalEnemies, TotalStatus];
		sizeList = new Vector2[Enemy.TotalEnemies];
		
		TextAsset file = (TextAsset)Resources.Load("XML/Enemy");
		XDocument document = XDocument.Parse(file.text);
		var enemyList = document.Root.Elements("enemy");
		
		for (int i = 0; i < Enemy.TotalEnemies; i++)
		{
			// Kinds are matched by document order, so the i-th <enemy> element is Id i. A file
			// with fewer than TotalEnemies entries makes ElementAt throw.
			XElement enemy = enemyList.ElementAt(i);
			
			nameList[i] = enemy.Element("name").Value.Trim();
			descriptionList[i] = enemy.Element("description").Value.Trim();
			abilityList[i] = enemy.Element("ability").Value.Trim();
			
			var list = enemy.Element("infolist").Elements("info");
			// Each info line becomes "- text" plus a newline. An enemy with no info entries keeps
			// a null string.
			for (int j = 0; j < list.Count(); j++)
				infoList[i] += "- " + list.ElementAt(j).Value.Trim() + "\n";
			
			var statusList = enemy.Element("statuslist").Elements("status");
			for (int j = 0; j < TotalStatus; j++)
				statusValuesList[i, j] = float.Parse(statusList.ElementAt(j).Value, CultureInfo.InvariantCulture);
			
			float width = float.Parse(enemy.Element("width").Value, CultureInfo.InvariantCulture);
			float height = float.Parse(enemy.Element("height").Value, CultureInfo.InvariantCulture);
			sizeList[i] = new Vector2(width, height);
		}
	}
	
	public static void New()
	{
		isIntroducedList = new bool[Enemy.TotalEnemies];
		
		for (int i = 0; i < 20; i++)
			isIntroducedList[i] = false;
	}
	
	public static void Load()
	{
		// Replaces the array with whatever PlayerPrefsX returns for the key, with no length check.
		isIntroducedList = PlayerPrefsX.GetBoolArray("enemy_is_unlocked");
	}
	
	public static void Save()
	{
		PlayerPrefsX.SetBoolArray("enemy_is_unlocked", isIntroducedList);
	}
	
	public static string GetName(Enemy.Id id)
	{
		return nameList[(int)id];
	}
	
	public static string GetDescription(Enemy.Id id)
	{
		return descriptionList[(int)id];
	}
	
	public static string GetAbility(Enemy.Id id)
	{
		return abilityList[(int)id];
	}
	
	public static string GetInfo(Enemy.Id id)
	{
		return infoList[(int)id];
	}
	
	public static float GetStatusValue(Enemy.Id id, Status status)
	{
		return statusValuesList[(int)id, (int)status];
	}
	
	public static Vector2 GetSize(Enemy.Id id)
	{
		return sizeList[(int)id];
	}
	
	public static bool IsIntroduced(Enemy.Id id)
	{
		return isIntroducedList[(int)id];
	}
	
	public static bool IsFlying(Enemy.Id id)
	{
		return id == Enemy.Id.Flyer || id == Enemy.Id.MegaFlyer || id == Enemy.Id.GigaFlyer;
	}
	
	public static string GetSpeedCategory(Enemy.Id id)
	{
		// The bands are 0.00375 apart. For example, a speed of 0.015 is at least 0.013125 but
		// below 0.016875, so it is "Medium".
		float speed = GetStatusValue(id, Status.Speed);
		
		if (speed >= 0.020625f) return "Very Fast";
		else if (speed >= 0.016875f) return "Fast";
		else if (speed >= 0.013125f) return "Medium";
		else if (speed >= 0.009375f) return "Slow";
		else return "Very Slow";
	}
	
	public static void Introduce(Enemy.Id id)
	{
		isIntroducedList[(int)id] = true;
	}
}
