/*
 * Parses the command line, points the engine's data, log, prefs and language folders at disk,
 * optionally attaches a pad, loads the loading scene and then runs an input script line by line.
 * Each line is stripped of its '#' comment, split into words, echoed with the current frame and
 * handed to Run. Run drives the pad, raw joystick, keys or finger gestures and advances frames
 * through Steps. Both the read loop and Steps stop as soon as Ended reports a quit or the frame
 * limit, so a run can end partway through a command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;

/// <summary>
/// The example host: it does Unity's part for the game. It registers the scenes, loads the loading
/// scene, feeds input from a script (or standard input) and steps frames until the script ends,
/// the game quits or the frame limit is reached. Every log line is printed with its frame.
/// </summary>
public static class Program
{
	/// <summary>
	/// The joystick number used for the attached device and for raw button and analog input; both
	/// must match for raw input to reach that device.
	/// </summary>
	const int PadJoystick = 1;

	/// <summary>
	/// Ended compares the engine frame against this cap; --frames replaces it.
	/// </summary>
	static int frameLimit = 200000;
	static UnityInputDevice padDevice;

	public static int Main(string[] args)
	{
		string padName = null, dataDir = ".", scriptPath = null;
		int? seed = null;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--pad":
				padName = "Gamepad";
				// A following word is taken as the pad name only if it is not an option and not an
				// existing file, so "--pad run.txt" names the pad "Gamepad" and uses run.txt as
				// the script.
				if (i + 1 < args.Length && !args[i + 1].StartsWith("--") && !File.Exists(args[i + 1]))
					padName = args[++i];
				break;
			case "--data": dataDir = args[++i]; break;
			case "--frames": frameLimit = int.Parse(args[++i]); break;
			case "--seed": seed = int.Parse(args[++i]); break;
			// Any other word is the script path; a later one replaces an earlier one.
			default: scriptPath = args[i]; break;
			}
		}

		Directory.CreateDirectory(dataDir);
		EngineLoop.DataPath = Path.GetFullPath(dataDir);
		// Each engine log line carries its frame, e.g. "[120] text".
		EngineLoop.LogHandler = line => Console.WriteLine("[" + EngineLoop.Frame + "] " + line);
		PreviewLabs.PlayerPrefs.Folder = dataDir;
		Localization.Folder = Path.Combine(AppContext.BaseDirectory, "Languages");
		if (seed.HasValue)
			UnityEngine.Random.seed = seed.Value;
		if (padName != null)
		{
			// A name containing "unknown device", in any case, gets the unknown-device profile;
			// every other name gets a known-pad profile.
			UnityInputDeviceProfile profile = padName.ToLower().Contains("unknown device") ?
				UnityInputDeviceProfile.UnknownDevice(padName) : UnityInputDeviceProfile.KnownPad(padName);
			padDevice = new UnityInputDevice(profile, PadJoystick);
			InputManager.AttachDevice(padDevice);
		}

		Scenes.Register();
		EngineLoop.LoadScene(Scenes.Loading);

		// With no script path, commands come from standard input until it ends.
		TextReader script = scriptPath == null ? Console.In : new StreamReader(scriptPath);
		string line;
		while (!Ended() && (line = script.ReadLine()) != null)
		{
			int hash = line.IndexOf('#');
			// A null separator splits on whitespace and empty entries are dropped, so "wait   10
			// # pause" gives ["wait", "10"].
			string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine("[" + EngineLoop.Frame + "] > " + string.Join(" ", words));
			// Only "quit" returns false; unknown commands are reported and skipped.
			if (!Run(words))
				break;
		}
		Console.WriteLine("[" + EngineLoop.Frame + "] Run ended" + (EngineLoop.HasQuit ? ": the game quit" : ""));
		return 0;
	}

	static bool Ended()
	{
		return EngineLoop.HasQuit || EngineLoop.Frame >= frameLimit;
	}

	static void Steps(int count)
	{
		// Ended is checked before each step, so a long wait stops at the frame limit or on quit.
		for (int i = 0; i < count && !Ended(); i++)
			EngineLoop.Step();
	}

	static float F(string word)
	{
		// The invariant culture makes "0.5" parse the same under any locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Runs one script command; false ends the run.
	/// </summary>
	static bool Run(string[] w)
	{
		switch (w[0])
		{
		case "wait":
			Steps(int.Parse(w[1]));
			break;
		case "press":
			Hold(w[1], 1);
			break;
		case "hold":
			Hold(w[1], int.Parse(w[2]));
			break;
		case "stick":
			Pad().SetControlValue(InputControlType.LeftStickX, F(w[1]));
			Pad().SetControlValue(InputControlType.LeftStickY, F(w[2]));
			Steps(int.Parse(w[3]));
			Pad().SetControlValue(InputControlType.LeftStickX, 0);
			Pad().SetControlValue(InputControlType.LeftStickY, 0);
			break;
		case "button":
			// Every listed raw button is held for one frame and then all are released together.
			for (int i = 1; i < w.Length; i++)
				UnityInputDevice.SetRawButton(PadJoystick, int.Parse(w[i]), true);
			Steps(1);
			for (int i = 1; i < w.Length; i++)
				UnityInputDevice.SetRawButton(PadJoystick, int.Parse(w[i]), false);
			break;
		case "axis":
			UnityInputDevice.SetRawAnalog(PadJoystick, int.Parse(w[1]), F(w[2]));
			Steps(int.Parse(w[3]));
			UnityInputDevice.SetRawAnalog(PadJoystick, int.Parse(w[1]), 0);
			break;
		case "key":
			EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
			Steps(1);
			break;
		case "tap":
			Tap(w[1]);
			Steps(1);
			break;
		case "drag":
			Drag(F(w[1]), F(w[2]));
			break;
		case "doubletap":
			// Two down-up pairs at the screen centre, 12 frames apart, with a step after the
			// second so it is handled.
			Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
			FingerGestures.Down(0, center);
			FingerGestures.Up(0, center);
			Steps(12);
			FingerGestures.Down(0, center);
			FingerGestures.Up(0, center);
			Steps(1);
			break;
		case "value":
			Value(w[1], w[2]);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("Unknown script command: " + w[0]);
			break;
		}
		return true;
	}

	/// <summary>
	/// The device whose controls the script presses: the active pad (a loaded runtime profile
	/// replaces the attached one on the same joystick), else the attached one.
	/// </summary>
	static UnityInputDevice Pad()
	{
		return InputManager.ActiveDevice as UnityInputDevice ?? padDevice;
	}

	static void Hold(string control, int frames)
	{
		InputControlType type = (InputControlType)Enum.Parse(typeof(InputControlType), control);
		// With no pad or no source for the control, a message is printed and no frames pass.
		if (Pad() == null || Pad().SourceFor(type) == null)
		{
			Console.WriteLine("No pad control mapped to " + control);
			return;
		}
		Pad().SetControlValue(type, 1);
		Steps(frames);
		Pad().SetControlValue(type, 0);
	}

	static void Tap(string path)
	{
		GameObject target = SceneBuilder.Find(path);
		tk2dUIItem item = null;
		if (target != null)
		{
			tk2dUIBaseItemControl control = target.GetComponent<tk2dUIBaseItemControl>();
			// A control's uiItem is used first; otherwise the first tk2dUIItem on the object or
			// its children.
			item = control != null ? control.uiItem : target.GetComponentInChildren<tk2dUIItem>();
		}
		if (item == null || !item.SimulateClick())
			Console.WriteLine("Nothing to tap at " + path);
	}

	/// <summary>
	/// Prints a value held by the object at a path: MEMBERS is a component type name followed by
	/// a chain of its fields or properties, joined with '.', e.g. DataMusic.FrontAudio.volume.
	/// </summary>
	static void Value(string path, string members)
	{
		GameObject target = SceneBuilder.Find(path);
		string[] names = members.Split('.');
		object value = null;
		// The game's and the engine's assemblies are searched for a component type with that
		// simple name; value == null keeps the first one found on the object.
		if (target != null)
			foreach (System.Reflection.Assembly assembly in new[] { typeof(DataGame).Assembly, typeof(GameObject).Assembly })
				foreach (Type type in assembly.GetTypes())
					if (type.Name == names[0] && typeof(Component).IsAssignableFrom(type) && value == null)
						value = target.GetComponent(type);
		for (int i = 1; value != null && i < names.Length; i++)
		{
			// A field is tried before a property. For DataMusic.FrontAudio.volume the chain goes
			// component, FrontAudio, volume; any missing member gives null and prints "nothing
			// there".
			System.Reflection.FieldInfo field = value.GetType().GetField(names[i]);
			System.Reflection.PropertyInfo property = value.GetType().GetProperty(names[i]);
			value = field != null ? field.GetValue(value) : property != null ? property.GetValue(value) : null;
		}
		Console.WriteLine("[" + EngineLoop.Frame + "] " + path + " " + members + (value != null ?
			" = " + Convert.ToString(value, CultureInfo.InvariantCulture) : ": nothing there"));
	}

	static void Drag(float dx, float dy)
	{
		// With dx = 50, each of the 10 moves shifts 5 pixels, one frame apart, ending 50 pixels
		// right of centre; the release then gets its own step.
		const int steps = 10;
		Vector2 position = new Vector2(Screen.width / 2, Screen.height / 2);
		FingerGestures.Down(0, position);
		for (int i = 0; i < steps; i++)
		{
			position = new Vector2(position.x + dx / steps, position.y + dy / steps);
			FingerGestures.Move(0, position);
			Steps(1);
		}
		FingerGestures.Up(0, position);
		Steps(1);
	}
}
