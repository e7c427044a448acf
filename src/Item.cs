/*
 * Keeps the item catalog, the player's stock counts and a free-item cooldown. LoadData reads
 * names, descriptions, values and costs from the XML/Item resource. New and Load set up the stock
 * and the cooldown, and Save writes both to PlayerPrefsX. Prices come from the loader's config
 * instead of the loaded cost list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

public class Item {
	public enum Id {
		Random,
		Heal,
		Refresh,
		Robot
	}
	public const int TotalItems = 4;

	private static string[] nameList;
	private static string[] descriptionList;
	private static int[] valueList;
	private static int[] costList;
	private static DateTime freeTimeMark;
	/// <summary>
	/// Count owned per item, indexed by Id; New or Load must fill it before AddStock, Use or
	/// GetStock is called.
	/// </summary>
	private static int[] stockList;

	public static void LoadData() {
		nameList = new string[TotalItems];
		descriptionList = new string[TotalItems];
		valueList = new int[TotalItems];
		costList = new int[TotalItems];

		TextAsset text = (TextAsset)Resources.Load ("XML/Item");
		XDocument document = XDocument.Parse (text.text);

		IEnumerable<XElement> elements = document.Root.Elements ("item");
		for (int i = 0; i < TotalItems; i++) {
			XElement element = elements.ElementAt (i);
			nameList [i] = element.Element ("name").Value.Trim ();
			descriptionList [i] = element.Element ("description").Value.Trim ();
			valueList [i] = int.Parse (element.Element ("value").Value);
			costList [i] = int.Parse (element.Element ("cost").Value);
			// The placeholder is filled once at load time with the fixed value, for example
			// "{value}" with value 30 becomes "30".
			descriptionList [i] = descriptionList [i].Replace ("{value}", valueList [i].ToString ());
		}
	}
	public static void New() {
		// As with gold packs, a new profile's first free claim is one day away.
		freeTimeMark = DateTime.Now.AddDays (1);
		stockList = new int[TotalItems];
		for (int i = 0; i < TotalItems; i++) {
			stockList [i] = 0;
		}
	}
	public static void Load() {
		freeTimeMark = DateTime.FromBinary (Convert.ToInt64 (PlayerPrefsX.GetString ("item_free_time_mark")));
		// Replaces the whole stock array with the saved one, so its length is whatever was saved.
		stockList = PlayerPrefsX.GetIntArray ("item_stock");
	}
	public static void Save() {
		PlayerPrefsX.SetString ("item_free_time_mark", freeTimeMark.ToBinary().ToString());
		PlayerPrefsX.SetIntArray ("item_stock", stockList);
	}
	public static bool IsFreeCooldownReady() {
		return GetFreeCooldownLeft ().TotalSeconds <= 0;
	}
	public static TimeSpan GetFreeCooldownLeft() {
		return freeTimeMark - DateTime.Now;
	}
	public static void ClaimFree() {
		freeTimeMark = DateTime.Now.AddHours (TelnotixDataLoader.config.GetNumber("free_iap_cooldown_hours"));
	}
	public static void AddStock(Id id, int value = 1) {
		// Random is never stocked itself; adding it is ignored, so its slot stays at whatever New
		// or Load put there.
		if (id == Id.Random) return;
		stockList [(int)id] += value;
	}
	public static void Use(Id id) {
		stockList [(int)id]--;
	}
	public static string GetName(Id id) {
		return nameList [(int)id];
	}
	public static string GetDescription(Id id) {
		return descriptionList [(int)id];
	}
	public static int GetValue(Id id) {
		return valueList [(int)id];
	}
	public static int GetCost(Id id) {
		// The key ends in the enum's integer, so Heal reads item_price_1.
		return (int)TelnotixDataLoader.config.GetNumber ("item_price_" + (int)id);
	}
	public static int GetStock(Id id) {
		return stockList [(int)id];
	}
}
