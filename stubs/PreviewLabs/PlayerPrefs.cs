// Stand-in for PreviewLabs.PlayerPrefs (file-backed key-value store). Not the real library.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	/// <summary>
	/// Values live in memory; Flush writes them all to Folder/PlayerPrefs.txt and the first access
	/// after start (or after Reset) reads that file back. One line a key: key, a tab, the value,
	/// with backslash, tab, carriage return and newline escaped.
	/// </summary>
	public static class PlayerPrefs
	{
		public const string FileName = "PlayerPrefs.txt";

		/// <summary>
		/// The file sits in the working directory by default, where the library keeps it under
		/// Application.persistentDataPath.
		/// </summary>
		static string folder = Directory.GetCurrentDirectory();
		static Dictionary<string, string> values;

		/// <summary>
		/// Host/test hook: the folder of the file. Changing it drops the values in memory.
		/// </summary>
		public static string Folder
		{
			get { return folder; }
			set
			{
				folder = value;
				values = null;
			}
		}

		static string FilePath
		{
			get { return Path.Combine(folder, FileName); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					Load();
				return values;
			}
		}

		static void Load()
		{
			values = new Dictionary<string, string>();
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab < 0)
					continue;
				values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
		}

		public static void Flush()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in Values)
				text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			Directory.CreateDirectory(folder);
			File.WriteAllText(FilePath, text.ToString());
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int result;
			return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string value;
			float result;
			return Values.TryGetValue(key, out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
		}

		public static bool GetBool(string key, bool defaultValue)
		{
			string value;
			bool result;
			return Values.TryGetValue(key, out value) && bool.TryParse(value, out result) ? result : defaultValue;
		}

		public static void SetBool(string key, bool value)
		{
			Values[key] = value ? "True" : "False";
		}

		static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		static string Unescape(string text)
		{
			StringBuilder result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c != '\\' || i + 1 == text.Length)
				{
					result.Append(c);
					continue;
				}
				char next = text[++i];
				result.Append(next == 't' ? '\t' : next == 'r' ? '\r' : next == 'n' ? '\n' : next);
			}
			return result.ToString();
		}
	}
}
