// Replacement for the maker's remote-config client (its server can't be had): Load reads the
// settings file that ships with the game, Resources/XML/Config.xml, one element a key.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class TelnotixDataLoader
{
	public class Config
	{
		private readonly Dictionary<string, double> numbers;

		internal Config(Dictionary<string, double> numbers)
		{
			this.numbers = numbers;
		}

		/// <summary>
		/// The number stored under the key; throws KeyNotFoundException on a key the file lacks.
		/// </summary>
		public double GetNumber(string key)
		{
			return numbers[key];
		}
	}

	public static Config config;

	public static void Load()
	{
		TextAsset text = (TextAsset)Resources.Load("XML/Config");
		config = new Config(XDocument.Parse(text.text).Root.Elements().ToDictionary(e => e.Name.LocalName, e => double.Parse(e.Value, CultureInfo.InvariantCulture)));
	}
}
