using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Runs the host program with a script and gives back its log.
/// </summary>
public static class HostRun
{
	public static string NewDataFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>
	/// A saved data folder from a first run, with the given stages ("W_S") opened.
	/// </summary>
	public static string FirstRunData(params string[] opened)
	{
		string data = NewDataFolder();
		Run("wait 300", "--data", data);
		string prefs = Path.Combine(data, "PlayerPrefs.txt");
		string text = File.ReadAllText(prefs);
		foreach (string stage in opened)
		{
			string[] ws = stage.Split('_');
			text = text.Replace("WORLD" + ws[0] + "_STAGE" + ws[1] + "\tFalse", "WORLD" + ws[0] + "_STAGE" + ws[1] + "\tTrue");
		}
		File.WriteAllText(prefs, text);
		return data;
	}

	/// <summary>
	/// First-run data with stages 3-0 to 3-7 open, world 3 last played and the keys added.
	/// </summary>
	public static string PadStage3_7Data(params string[] keyValues)
	{
		return AddSaved(AddSaved(FirstRunData("3_0", "3_1", "3_2", "3_3", "3_4", "3_5", "3_6", "3_7"), "LAST_WORLD", "3"), keyValues);
	}

	/// <summary>
	/// The pad's way to 3-7 on PadStage3_7Data: past the title and the controls panel to the
	/// campaign, which starts on 3-0, then seven steps down and play.
	/// </summary>
	public static readonly string PadToStage3_7 = "wait 300\npress Action1\nwait 60\npress Action1\nwait 60\n" +
		string.Concat(Enumerable.Repeat("press DPadDown\nwait 5\n", 7)) + "press Action1\n";

	/// <summary>
	/// Adds saved keys and values (key, value, key, value...) to a data folder, and gives it back.
	/// </summary>
	public static string AddSaved(string data, params string[] keyValues)
	{
		string text = string.Empty;
		for (int i = 0; i < keyValues.Length; i += 2)
			text += keyValues[i] + "\t" + keyValues[i + 1] + "\n";
		File.AppendAllText(Path.Combine(data, "PlayerPrefs.txt"), text);
		return data;
	}

	/// <summary>
	/// The saved value of a key, or null when it is not saved.
	/// </summary>
	public static string Saved(string data, string key)
	{
		Match m = Regex.Match(File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")), "^" + Regex.Escape(key) + "\t(.*)$", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value : null;
	}

	/// <summary>
	/// The frame of the first log line holding the text.
	/// </summary>
	public static int FrameOf(string log, string text)
	{
		Match m = Regex.Match(log, @"\[(\d+)\] [^\n]*" + Regex.Escape(text));
		Assert.True(m.Success, "missing: " + text);
		return int.Parse(m.Groups[1].Value);
	}

	public static int Count(string log, string text)
	{
		return Regex.Matches(log, Regex.Escape(text)).Count;
	}

	public static string Run(string script, params string[] args)
	{
		return RunIn(null, script, args);
	}

	/// <summary>
	/// Runs the host in a working folder (the current one when null) and gives back its log.
	/// </summary>
	public static string RunIn(string folder, string script, params string[] args)
	{
		string scriptFile = Path.GetTempFileName();
		File.WriteAllText(scriptFile, script);
		ProcessStartInfo start = new ProcessStartInfo("dotnet");
		if (folder != null)
			start.WorkingDirectory = folder;
		start.ArgumentList.Add(typeof(Program).Assembly.Location);
		foreach (string arg in args)
			start.ArgumentList.Add(arg);
		start.ArgumentList.Add(scriptFile);
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		using (Process process = Process.Start(start))
		{
			// Both streams are read at once, so neither fills while the other is read.
			System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd() + error.Result;
			process.WaitForExit();
			File.Delete(scriptFile);
			return output;
		}
	}
}
