/*
 * Holds the gold pack catalog and the timer for the free pack. LoadData reads four descriptions
 * from the XML/GoldPack resource, while pack values and prices are read from the loader's config,
 * keyed by the pack's enum number. The free-pack cooldown is a DateTime that New, Load and
 * ClaimFree set and Save writes to PlayerPrefsX as a binary string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System;

public class GoldPack {
	public enum Id {
		Free,
		Pack1,
		Pack2,
		Pack3
	}

	private static string[] descriptionList;
	private static int[] valueList;
	private static float[] costList;
	/// <summary>
	/// Moment when the free pack becomes claimable again; it can be in the past, which gives a
	/// negative remaining TimeSpan.
	/// </summary>
	private static DateTime freeTimeMark;

	public const int TotalPacks = 4;

	public static void LoadData() {
		descriptionList = new string[TotalPacks];
		valueList = new int[TotalPacks];
		costList = new float[TotalPacks];

		TextAsset text = (TextAsset)Resources.Load ("XML/GoldPack");
		XDocument document = XDocument.Parse (text.text);

		IEnumerable<XElement> elements = document.Root.Elements ("goldpack");
		// Exactly TotalPacks entries are read, so the XML must hold at least that many goldpack
		// elements.
		for (int i = 0; i < TotalPacks; i++) {
			XElement element = elements.ElementAt (i);
			descriptionList [i] = element.Element ("description").Value.Trim ();
			valueList [i] = int.Parse (element.Element ("value").Value);
			costList [i] = float.Parse (element.Element ("cost").Value);
		}
	}
	public static void New() {
		// A new profile has to wait one day before its first free claim.
		freeTimeMark = DateTime.Now.AddDays (1);
	}
	public static void Load() {
		freeTimeMark = DateTime.FromBinary (Convert.ToInt64 (PlayerPrefsX.GetString ("gold_free_time_mark")));
	}
	public static void Save() {
		PlayerPrefsX.SetString ("gold_free_time_mark", freeTimeMark.ToBinary().ToString());
	}
	public static bool IsFreeCooldownReady() {
		// A TimeSpan that is zero or negative means the mark has passed.
		return GetFreeCooldownLeft ().TotalSeconds <= 0;
	}
	public static TimeSpan GetFreeCooldownLeft() {
		return freeTimeMark - DateTime.Now;
	}
	public static void ClaimFree() {
		freeTimeMark = DateTime.Now.AddHours (TelnotixDataLoader.config.GetNumber("free_iap_cooldown_hours"));
	}
	public static void OpenPack(Id id) {
		Data.AddGold (GetValue(id));
	}
	public static string GetDescription(Id id) {
		// The {value} placeholder is filled at each call, because the free pack's value changes as
		// stages are cleared.
		return descriptionList[(int)id].Replace ("{value}", GlobalServices.ToCurrencyFormat(GetValue(id)));
	}
	public static int GetValue(Id id) {
		if (id == Id.Free) {
			int modifier = (int)TelnotixDataLoader.config.GetNumber("free_gold_modifier");
			// Integer division: a reward of 500 with a modifier of 4 gives 125 gold.
			return Stage.GetReward (Stage.GetClearedCount ()) / modifier;
		}
		// The key ends in the enum's integer, so Pack2 reads gold_pack_value_2.
		return (int)TelnotixDataLoader.config.GetNumber ("gold_pack_value_" + (int)id);
	}
	public static float GetCost(Id id) {
		return (float)TelnotixDataLoader.config.GetNumber ("gold_pack_price_" + (int)id);
	}
}
