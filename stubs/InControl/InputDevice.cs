// Stand-in for InControl (gamepad input library): devices, profiles and the input manager. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// A device with its controls by type. The Null device has no input at all.
	/// </summary>
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("Null Device", "No device attached");

		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public string Name { get; protected set; }
		public string Meta { get; protected set; }

		protected InputDevice(string name, string meta)
		{
			Name = name;
			Meta = meta;
		}

		public InputControl GetControl(InputControlType type)
		{
			InputControl control;
			if (!controls.TryGetValue(type, out control))
			{
				control = new InputControl(type.ToString(), type);
				controls[type] = control;
			}
			return control;
		}

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
		public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
		public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }
		public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
		public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
		public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
		public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
		public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }

		public Vector2 LeftStickVector
		{
			get { return new Vector2(GetControl(InputControlType.LeftStickX).Value, GetControl(InputControlType.LeftStickY).Value); }
		}

		public Vector2 RightStickVector
		{
			get { return new Vector2(GetControl(InputControlType.RightStickX).Value, GetControl(InputControlType.RightStickY).Value); }
		}

		/// <summary>
		/// The d-pad while any of it is held, else the left stick.
		/// </summary>
		public Vector2 Direction
		{
			get
			{
				float x = DPadRight.Value - DPadLeft.Value;
				float y = DPadUp.Value - DPadDown.Value;
				if (x != 0f || y != 0f)
					return new Vector2(x, y);
				return LeftStickVector;
			}
		}

		/// <summary>
		/// Gives every control its value for this frame; returns whether any value changed.
		/// </summary>
		internal virtual bool UpdateControls()
		{
			return false;
		}

		internal bool SetControlValues(Dictionary<InputControlType, float> values)
		{
			bool changed = false;
			foreach (KeyValuePair<InputControlType, float> pair in values)
				GetControl(pair.Key);
			foreach (InputControl control in new List<InputControl>(controls.Values))
			{
				float value;
				values.TryGetValue(control.Target, out value);
				changed |= control.UpdateWithValue(value);
			}
			return changed;
		}
	}

	/// <summary>
	/// How a model of pad maps its raw buttons and analogs to controls.
	/// </summary>
	public class UnityInputDeviceProfile
	{
		public string Name { get; set; }
		public List<InputControlMapping> ButtonMappings = new List<InputControlMapping>();
		public List<InputControlMapping> AnalogMappings = new List<InputControlMapping>();

		/// <summary>
		/// A pad the game knows. Buttons 0-3: Action1-4, 4: LeftBumper, 5: RightBumper, 7: Start,
		/// 10-13: DPadUp, DPadDown, DPadLeft, DPadRight. Analogs 0/1: LeftStickX/Y, 3/4:
		/// RightStickX/Y, full range, not inverted (raw +1 is right and up).
		/// </summary>
		public static UnityInputDeviceProfile KnownPad(string name)
		{
			UnityInputDeviceProfile profile = new UnityInputDeviceProfile();
			profile.Name = name;
			AddButton(profile, 0, InputControlType.Action1);
			AddButton(profile, 1, InputControlType.Action2);
			AddButton(profile, 2, InputControlType.Action3);
			AddButton(profile, 3, InputControlType.Action4);
			AddButton(profile, 4, InputControlType.LeftBumper);
			AddButton(profile, 5, InputControlType.RightBumper);
			AddButton(profile, 7, InputControlType.Start);
			AddButton(profile, 10, InputControlType.DPadUp);
			AddButton(profile, 11, InputControlType.DPadDown);
			AddButton(profile, 12, InputControlType.DPadLeft);
			AddButton(profile, 13, InputControlType.DPadRight);
			AddAnalog(profile, 0, InputControlType.LeftStickX);
			AddAnalog(profile, 1, InputControlType.LeftStickY);
			AddAnalog(profile, 3, InputControlType.RightStickX);
			AddAnalog(profile, 4, InputControlType.RightStickY);
			return profile;
		}

		/// <summary>
		/// A pad the game does not know: no mappings; its name holds "Unknown Device" (added when
		/// the given name lacks it).
		/// </summary>
		public static UnityInputDeviceProfile UnknownDevice(string name)
		{
			UnityInputDeviceProfile profile = new UnityInputDeviceProfile();
			profile.Name = name.ToLower().Contains("unknown device") ? name : name + " (Unknown Device)";
			return profile;
		}

		static void AddButton(UnityInputDeviceProfile profile, int button, InputControlType target)
		{
			profile.ButtonMappings.Add(new InputControlMapping { Handle = "Button " + button, Source = button, Target = target });
		}

		static void AddAnalog(UnityInputDeviceProfile profile, int analog, InputControlType target)
		{
			profile.AnalogMappings.Add(new InputControlMapping { Handle = "Analog " + analog, Source = analog, Target = target });
		}
	}

	/// <summary>
	/// A pad on joystick JoystickId, read through its profile. Buttons and Analogs are its raw
	/// sources as controls (ButtonCount and AnalogCount of them). The raw state is a table the
	/// host fills with SetRawButton/SetRawAnalog (or SetControlValue); each InputManager.Update
	/// reads it. Devices on the same joystick id share the raw state.
	/// </summary>
	public class UnityInputDevice : InputDevice
	{
		public const int ButtonCount = 20;
		public const int AnalogCount = 10;

		static readonly Dictionary<int, float[]> rawButtons = new Dictionary<int, float[]>();
		static readonly Dictionary<int, float[]> rawAnalogs = new Dictionary<int, float[]>();

		public int JoystickId { get; private set; }
		public UnityInputDeviceProfile Profile { get; private set; }
		public InputControl[] Buttons { get; private set; }
		public InputControl[] Analogs { get; private set; }

		public UnityInputDevice(UnityInputDeviceProfile profile, int joystickId)
			: base(profile.Name, "Joystick " + joystickId + ": " + profile.Name)
		{
			Profile = profile;
			JoystickId = joystickId;
			Buttons = new InputControl[ButtonCount];
			for (int i = 0; i < ButtonCount; i++)
				Buttons[i] = new InputControl("Button " + i, (InputControlType)0);
			Analogs = new InputControl[AnalogCount];
			for (int i = 0; i < AnalogCount; i++)
				Analogs[i] = new InputControl("Analog " + i, (InputControlType)0);
		}

		/// <summary>
		/// Host hook: raw button of the pad on joystickId goes down or up.
		/// </summary>
		public static void SetRawButton(int joystickId, int button, bool down)
		{
			Raw(rawButtons, joystickId, ButtonCount)[button] = down ? 1f : 0f;
		}

		/// <summary>
		/// Host hook: raw analog of the pad on joystickId is held at value (-1..1).
		/// </summary>
		public static void SetRawAnalog(int joystickId, int analog, float value)
		{
			Raw(rawAnalogs, joystickId, AnalogCount)[analog] = value;
		}

		static float[] Raw(Dictionary<int, float[]> table, int joystickId, int count)
		{
			float[] values;
			if (!table.TryGetValue(joystickId, out values))
			{
				values = new float[count];
				table[joystickId] = values;
			}
			return values;
		}

		/// <summary>
		/// Maps raw button buttonIndex to target from now on: entry buttonIndex of the profile's
		/// ButtonMappings becomes that mapping (the list grows with empty entries to reach it; an
		/// entry it replaces that read another button moves to the end).
		/// </summary>
		public void SetButtonControl(int buttonIndex, InputControlType target, string handle)
		{
			Place(Profile.ButtonMappings, new InputControlMapping { Handle = handle, Source = buttonIndex, Target = target });
		}

		/// <summary>
		/// Maps raw analog analogIndex to target (full ranges, not inverted), at entry analogIndex of
		/// the profile's AnalogMappings, as SetButtonControl does.
		/// </summary>
		public void SetAnalogControl(int analogIndex, InputControlType target, string handle)
		{
			Place(Profile.AnalogMappings, new InputControlMapping { Handle = handle, Source = analogIndex, Target = target });
		}

		static void Place(List<InputControlMapping> mappings, InputControlMapping mapping)
		{
			while (mappings.Count <= mapping.Source)
				mappings.Add(null);
			InputControlMapping old = mappings[mapping.Source];
			if (old != null && old.Source != mapping.Source)
				mappings.Add(old);
			mappings[mapping.Source] = mapping;
		}

		/// <summary>
		/// Host helper: the profile's mapping that drives target (buttons first), or null.
		/// </summary>
		public InputControlMapping SourceFor(InputControlType target)
		{
			foreach (InputControlMapping mapping in Profile.ButtonMappings)
				if (mapping != null && mapping.Target == target)
					return mapping;
			foreach (InputControlMapping mapping in Profile.AnalogMappings)
				if (mapping != null && mapping.Target == target)
					return mapping;
			return null;
		}

		/// <summary>
		/// Host hook: sets the raw source that drives target so the control reads value from the
		/// next InputManager.Update (a button goes down for a value beyond 0.5; 0 releases it).
		/// Throws when the profile maps nothing to target.
		/// </summary>
		public void SetControlValue(InputControlType target, float value)
		{
			InputControlMapping mapping = SourceFor(target);
			if (mapping == null)
				throw new InvalidOperationException(Name + " maps nothing to " + target);
			if (Profile.ButtonMappings.Contains(mapping))
				SetRawButton(JoystickId, mapping.Source, value > InputControl.PressThreshold);
			else
				SetRawAnalog(JoystickId, mapping.Source, mapping.RawForAnalog(value));
		}

		internal override bool UpdateControls()
		{
			float[] buttons = Raw(rawButtons, JoystickId, ButtonCount);
			float[] analogs = Raw(rawAnalogs, JoystickId, AnalogCount);
			bool changed = false;
			for (int i = 0; i < ButtonCount; i++)
				changed |= Buttons[i].UpdateWithValue(buttons[i]);
			for (int i = 0; i < AnalogCount; i++)
				changed |= Analogs[i].UpdateWithValue(analogs[i]);

			// Several mappings to one control: the value farthest from zero wins.
			Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();
			foreach (InputControlMapping mapping in Profile.ButtonMappings)
				if (mapping != null && mapping.Source >= 0 && mapping.Source < ButtonCount)
					Combine(values, mapping.Target, buttons[mapping.Source]);
			foreach (InputControlMapping mapping in Profile.AnalogMappings)
				if (mapping != null && mapping.Source >= 0 && mapping.Source < AnalogCount)
					Combine(values, mapping.Target, mapping.MapAnalog(analogs[mapping.Source]));
			changed |= SetControlValues(values);
			return changed;
		}

		static void Combine(Dictionary<InputControlType, float> values, InputControlType target, float value)
		{
			float old;
			if (!values.TryGetValue(target, out old) || Mathf.Abs(value) > Mathf.Abs(old))
				values[target] = value;
		}
	}

	/// <summary>
	/// The attached devices and the active one. Update (once a frame) updates every device; the
	/// last device whose input changed becomes the active one.
	/// </summary>
	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static InputDevice activeDevice = InputDevice.Null;

		public static event Action<InputDevice> OnActiveDeviceChanged;

		public static List<InputDevice> Devices
		{
			get { return devices; }
		}

		/// <summary>
		/// Setting a different device raises OnActiveDeviceChanged; null means the Null device.
		/// </summary>
		public static InputDevice ActiveDevice
		{
			get { return activeDevice; }
			set
			{
				InputDevice device = value ?? InputDevice.Null;
				if (device == activeDevice)
					return;
				activeDevice = device;
				if (OnActiveDeviceChanged != null)
					OnActiveDeviceChanged(device);
			}
		}

		/// <summary>
		/// Keeps the attached devices; the first becomes active when the active one is not
		/// attached (with none attached the Null device stays active). Raises nothing.
		/// </summary>
		public static void Setup()
		{
			if (!devices.Contains(activeDevice))
				activeDevice = devices.Count > 0 ? devices[0] : InputDevice.Null;
		}

		public static void Update()
		{
			InputDevice changed = null;
			foreach (InputDevice device in devices.ToArray())
				if (device.UpdateControls())
					changed = device;
			if (changed != null)
				ActiveDevice = changed;
		}

		/// <summary>
		/// Host hook too: attach a pad before the game's Setup.
		/// </summary>
		public static void AttachDevice(InputDevice device)
		{
			if (!devices.Contains(device))
				devices.Add(device);
		}

		/// <summary>
		/// Removes the device; when it was the active one the last remaining device (or the Null
		/// device) becomes active without raising OnActiveDeviceChanged.
		/// </summary>
		public static void DetachDevice(InputDevice device)
		{
			devices.Remove(device);
			if (activeDevice == device)
				activeDevice = devices.Count > 0 ? devices[devices.Count - 1] : InputDevice.Null;
		}
	}
}
