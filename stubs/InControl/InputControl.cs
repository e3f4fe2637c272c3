// Stand-in for InControl (gamepad input library): control types, controls and mappings. Not the real library.
namespace InControl
{
	/// <summary>
	/// The controls of a pad. The numbers are saved in controller profiles, so they never change.
	/// </summary>
	public enum InputControlType
	{
		LeftStickX = 1,
		LeftStickY = 2,
		RightStickX = 3,
		RightStickY = 4,
		DPadUp = 5,
		DPadDown = 6,
		DPadLeft = 7,
		DPadRight = 8,
		Action1 = 9,
		Action2 = 10,
		Action3 = 11,
		Action4 = 12,
		LeftBumper = 13,
		RightBumper = 14,
		Start = 15
	}

	/// <summary>
	/// One control of a device, updated once a frame by InputManager.Update. It is pressed while
	/// its value is beyond half way either side of zero; WasPressed and WasReleased hold for the
	/// one update in which that changed.
	/// </summary>
	public class InputControl
	{
		public const float PressThreshold = 0.5f;

		public string Handle { get; private set; }
		public InputControlType Target { get; private set; }
		public float Value { get; private set; }
		public bool IsPressed { get; private set; }
		public bool WasPressed { get; private set; }
		public bool WasReleased { get; private set; }

		public InputControl(string handle, InputControlType target)
		{
			Handle = handle;
			Target = target;
		}

		/// <summary>
		/// Takes this update's value; returns whether it differs from the last one.
		/// </summary>
		internal bool UpdateWithValue(float value)
		{
			bool changed = value != Value;
			bool wasDown = IsPressed;
			Value = value;
			IsPressed = value > PressThreshold || value < -PressThreshold;
			WasPressed = IsPressed && !wasDown;
			WasReleased = !IsPressed && wasDown;
			return changed;
		}
	}

	/// <summary>
	/// Maps one raw source of a pad (button or analog number Source) to a control (Target).
	/// An analog value is placed within SourceRange (0 below it, 1 at its far end), carried to
	/// the same place within TargetRange, and negated when Invert is set. A button gives 1 while
	/// down, else 0.
	/// </summary>
	public class InputControlMapping
	{
		public struct Range
		{
			public float Minimum;
			public float Maximum;

			public static Range Complete { get { return new Range { Minimum = -1f, Maximum = 1f }; } }
			public static Range Positive { get { return new Range { Minimum = 0f, Maximum = 1f }; } }
			public static Range Negative { get { return new Range { Minimum = 0f, Maximum = -1f }; } }
		}

		public string Handle;
		public int Source;
		public InputControlType Target;
		public bool Invert;
		public Range SourceRange = Range.Complete;
		public Range TargetRange = Range.Complete;

		internal float MapAnalog(float raw)
		{
			float span = SourceRange.Maximum - SourceRange.Minimum;
			if (span == 0f)
				return 0f;
			float place = (raw - SourceRange.Minimum) / span;
			place = place < 0f ? 0f : place > 1f ? 1f : place;
			float value = TargetRange.Minimum + place * (TargetRange.Maximum - TargetRange.Minimum);
			return Invert ? -value : value;
		}

		/// <summary>
		/// The raw analog value that MapAnalog turns into value.
		/// </summary>
		internal float RawForAnalog(float value)
		{
			if (Invert)
				value = -value;
			float span = TargetRange.Maximum - TargetRange.Minimum;
			float place = span == 0f ? 0f : (value - TargetRange.Minimum) / span;
			return SourceRange.Minimum + place * (SourceRange.Maximum - SourceRange.Minimum);
		}
	}
}
