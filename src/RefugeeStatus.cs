/*
 * Same static pattern as the enemy data, for refugees: LoadData reads "XML/Refugee" into arrays
 * indexed by (int)Refugee.Id, and the introduced flags are created by New or restored by Load,
 * then written by Save. The class derives from MonoBehaviour, but every member is static and needs
 * no instance.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;

public class RefugeeStatus : MonoBehaviour
{
	public enum Status
	{
		Hp,
		Speed,
		LifeReward,
		GoldPercentageReward,
	};
	
	public const int TotalStatus = 4;
	private static string[] nameList;
	private static string[] descriptionList;
	private static float[,] statusValuesList;
	private static Vector2[] sizeList;
	
	private static bool[] isIntroducedList;
	
	public static void LoadData()
	{
		nameList = new string[Refugee.TotalRefugees];
		descriptionList = new string[Refugee.TotalRefugees];
		statusValuesList = new float[Refugee.TotalRefugees, TotalStatus];
		sizeList = new Vector2[Refugee.TotalRefugees];
		
		TextAsset file = (TextAsset)Resources.Load("XML/Refugee");
		XDocument document = XDocument.Parse(file.text);
		var refugeeList = document.Root.Elements("refugee");
		
		// Refugees are matched by document order, so the i-th <refugee> element is Id i. A shorter
		// file makes ElementAt throw.
		for (int i = 0; i < Refugee.TotalRefugees; i++)
		{
			XElement refugee = refugeeList.ElementAt(i);
			
			nameList[i] = refugee.Element("name").Value.Trim();
			descriptionList[i] = refugee.Element("description").Value.Trim();
			
			var statusList = refugee.Element("statuslist").Elements("status");
			for (int j = 0; j < TotalStatus; j++)
				statusValuesList[i, j] = float.Parse(statusList.ElementAt(j).Value, CultureInfo.InvariantCulture);
			
			// Width and height give the refugee's size, which GetSize returns.
			float width = float.Parse(refugee.Element("width").Value, CultureInfo.InvariantCulture);
			float height = float.Parse(refugee.Element("height").Value, CultureInfo.InvariantCulture);
			sizeList[i] = new Vector2(width, height);
		}
	}
	
	public static void New()
	{
		isIntroducedList = new bool[Refugee.TotalRefugees];
		
		// Starts a new save with no refugee introduced, covering every Id.
		for (int i = 0; i < Refugee.TotalRefugees; i++)
			isIntroducedList[i] = false;
	}
	
	public static void Load()
	{
		// Replaces the array with whatever PlayerPrefsX returns for the key, with no length check.
		isIntroducedList = PlayerPrefsX.GetBoolArray("refugee_is_introduced");
	}
	
	public static void Save()
	{
		PlayerPrefsX.SetBoolArray("refugee_is_introduced", isIntroducedList);
	}
	
	public static string GetName(Refugee.Id id)
	{
		return nameList[(int)id];
	}
	
	public static string GetDescription(Refugee.Id id)
	{
		return descriptionList[(int)id];
	}
	
	public static float GetStatusValue(Refugee.Id id, Status status)
	{
		return statusValuesList[(int)id, (int)status];
	}
	
	public static Vector2 GetSize(Refugee.Id id)
	{
		return sizeList[(int)id];
	}
	
	public static bool IsIntroduced(Refugee.Id id)
	{
		return isIntroducedList[(int)id];
	}
	
	public static void Introduce(Refugee.Id id)
	{
		// Marks the refugee as seen in memory only; the flag is persisted on the next Save.
		isIntroducedList[(int)id] = true;
	}
}
