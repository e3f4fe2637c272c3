// Stand-in for the Localization component (text tables by language). Not the real library.
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Texts of the current language, read from Folder/LANGUAGE.txt: one KEY=value a line (the value
/// is all after the first '='; "\n" in it stands for a newline; lines without '=' are skipped).
/// Get gives the key back when the current language has no text for it.
/// </summary>
public class Localization
{
	static string folder = Directory.GetCurrentDirectory();
	static string startingLanguage = "English";
	static Localization current;

	readonly Dictionary<string, string> texts = new Dictionary<string, string>();
	string language;

	/// <summary>
	/// Host hook: the folder of the language files. Changing it drops the loaded instance.
	/// </summary>
	public static string Folder
	{
		get { return folder; }
		set
		{
			folder = value;
			current = null;
		}
	}

	public static Localization instance
	{
		get
		{
			if (current == null)
			{
				current = new Localization();
				current.currentLanguage = startingLanguage;
			}
			return current;
		}
	}

	/// <summary>
	/// Setting it loads that language's file (no texts when the file is missing).
	/// </summary>
	public string currentLanguage
	{
		get { return language; }
		set
		{
			language = value;
			texts.Clear();
			string path = Path.Combine(folder, value + ".txt");
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				int equals = line.IndexOf('=');
				if (equals < 0)
					continue;
				texts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Replace("\\n", "\n");
			}
		}
	}

	public string Get(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
