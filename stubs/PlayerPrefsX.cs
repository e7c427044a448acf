// Replacement for the PlayerPrefsX helper script: bools, ints, strings and int and bool arrays kept
// in PlayerPrefs. An array is stored as comma-separated numbers; one never saved reads as empty.
using System.Linq;
using UnityEngine;

public class PlayerPrefsX
{
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool(string key)
	{
		return PlayerPrefs.GetInt(key) == 1;
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join(",", values));
	}

	public static int[] GetIntArray(string key)
	{
		string text = PlayerPrefs.GetString(key);
		return text == "" ? new int[0] : text.Split(',').Select(int.Parse).ToArray();
	}

	public static void SetBoolArray(string key, bool[] values)
	{
		SetIntArray(key, values.Select(v => v ? 1 : 0).ToArray());
	}

	public static bool[] GetBoolArray(string key)
	{
		return GetIntArray(key).Select(v => v == 1).ToArray();
	}
}
