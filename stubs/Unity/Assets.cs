// Stand-in for the Unity engine: assets loaded from the Resources folder beside the build, and
// PlayerPrefs, kept in memory and, when the host names a file, in that file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public readonly byte[] bytes;

		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}

	public class Texture2D : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Seconds, from the WAV header: the data chunk's size over the byte rate.
		/// </summary>
		public readonly float length;

		internal AudioClip(byte[] wav)
		{
			int byteRate = 0;
			for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
			{
				string chunk = Encoding.ASCII.GetString(wav, i, 4);
				if (chunk == "fmt ") byteRate = BitConverter.ToInt32(wav, i + 16);
				else if (chunk == "data") length = (float)BitConverter.ToInt32(wav, i + 4) / byteRate;
			}
		}
	}

	public static class Resources
	{
		/// <summary>
		/// The file under Resources whose path without extension is the given path, or null.
		/// </summary>
		public static Object Load(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)) : null;
			if (file == null) return null;
			byte[] bytes = File.ReadAllBytes(file);
			Object asset;
			switch (Path.GetExtension(file))
			{
				case ".wav":
					asset = new AudioClip(bytes);
					break;
				// A .png gives an empty Texture2D here, its bytes unread, unlike Unity, which
				// loads the image.
				case ".png":
					asset = new Texture2D();
					break;
				default:
					asset = new TextAsset(bytes);
					break;
			}
			asset.name = Path.GetFileName(full);
			return asset;
		}
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		internal static string file;

		internal static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				values[parts[0]] = Uri.UnescapeDataString(parts[1]);
			}
		}

		public static int GetInt(string key) { return int.Parse(Get(key, 'i') ?? "0"); }
		public static float GetFloat(string key) { return float.Parse(Get(key, 'f') ?? "0", CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return Get(key, 's') ?? ""; }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }

		private static string Get(string key, char type)
		{
			return values.TryGetValue(key, out string value) && value[0] == type ? value.Substring(1) : null;
		}

		private static void Set(string key, char type, string value)
		{
			values[key] = type + value;
			// Each set rewrites the whole file at once in this stub, whereas Unity keeps changes
			// in memory until PlayerPrefs.Save is called or the app quits.
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}
}
