using System;
using System.Diagnostics;
using System.IO;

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
