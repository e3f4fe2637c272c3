/*
 * Holds a controller's custom button and analog mappings and converts them to and from one text
 * string. The string constructor splits the text into a button section and an analog section,
 * parses each item into a mapping record and appends it to the public lists. ToString writes the
 * lists back in the same layout, with input targets stored as integers. InvertAnalog and
 * InvertDPad edit matching analog records in place between those two steps.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Wrapper for all data which makes up one custom mapping.
/// </summary>
[Serializable]
public class CustomMappings
{

	/// <summary>
	/// Separators and formats fix the text layout, for example
	/// "A,3,5.B,4,6.|X,0,7,False,-1,1,-1,1.": button items come before the bar and analog items
	/// after it, fields are split by commas, and each item ends with a period. Handles therefore
	/// must not contain any of these three characters.
	/// </summary>
	private static string[] mappingSeparator = new[] { "|" };
	private static string[] propertySeparator = new[] { "," };
	private static string[] itemSeparator = new[] { "." };
	private static string customMappingFormat = "{0}|{1}";
	private static string buttonMappingFormat = "{0},{1},{2}.";
	private static string analogMappingFormat = "{0},{1},{2},{3},{4},{5},{6},{7}.";

	public List<CustomButtonMapping> ButtonMappings = new List<CustomButtonMapping>();
	public List<CustomAnalogMapping> AnalogMappings = new List<CustomAnalogMapping>();
	
	/// <summary>
	/// Initializes a new instance of the <see cref="CustomMappings"/> class.
	/// </summary>
	public CustomMappings()
	{}

	/// <summary>
	/// Initializes a new instance of the <see cref="CustomMappings"/> class.
	/// </summary>
	/// <param name="customMappingData">Custom mapping data represenation.</param>
	public CustomMappings(string customMappingData)
	{
		// Empty pieces are dropped, so any split that yields fewer than two parts throws, and that
		// includes a string whose button or analog section is empty. Parts after the second are
		// ignored.
		string[] mappings = customMappingData.Split(mappingSeparator, StringSplitOptions.RemoveEmptyEntries);
		if (mappings.Length < 2) 
		{
			throw new System.ArgumentException("Did not found 2 mappings in gamepad data");
		}

		string[] buttonMappings = mappings[0].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries);
		foreach (string buttonMapping in buttonMappings)
		{
			string[] properties = buttonMapping.Split(propertySeparator, StringSplitOptions.RemoveEmptyEntries);
			// Fields after the third are ignored. int.Parse throws on non-numeric index or target
			// text, and the target integer is cast straight to InputControlType.
			if (properties.Length < 3) 
			{
				throw new System.ArgumentException("Did not found 3 properties in button data");
			}
			ButtonMappings.Add(new CustomButtonMapping {
				ButtonHandle = properties [0],
				ButtonIndex = int.Parse(properties [1]),
				ButtonTarget = (InControl.InputControlType)(int.Parse(properties [2]))
			});
		}

		string[] analogMappings = mappings[1].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries);
		foreach (string analogMapping in analogMappings)
		{
			string[] properties = analogMapping.Split(propertySeparator, StringSplitOptions.RemoveEmptyEntries);
			// Field order is handle, index, target, invert, source minimum and maximum, then
			// target minimum and maximum. Invert must be text that bool.Parse accepts, such as the
			// True or False that ToString writes.
			if (properties.Length < 8) 
			{
				throw new System.ArgumentException("Did not found 8 properties in analog data");
			}
			AnalogMappings.Add(new CustomAnalogMapping {
				AnalogHandle = properties [0],
				AnalogIndex = int.Parse(properties [1]),
				AnalogTarget = (InControl.InputControlType)(int.Parse(properties [2])),
				Invert = bool.Parse(properties [3]),
				SourceRange = new InControl.InputControlMapping.Range {
					Minimum = int.Parse(properties [4]),
					Maximum = int.Parse(properties [5]),
				},
				TargetRange = new InControl.InputControlMapping.Range {
					Minimum = int.Parse(properties [6]),
					Maximum = int.Parse(properties [7]),
				},
			});
		}
	}

	/// <summary>
	/// Invert the analog mapping with the given target
	/// </summary>
	/// <param name="target">The given target</param>
	public void InvertAnalog(InControl.InputControlType target)
	{
		// Every mapping with the given target is toggled, not only the first one, so two entries
		// that share a target both flip.
		for (int i = 0; i < AnalogMappings.Count; i++) {
			CustomAnalogMapping analogMapping = AnalogMappings [i];
			if (analogMapping.AnalogTarget == target) {
				analogMapping.Invert = !analogMapping.Invert;
				AnalogMappings [i] = analogMapping;
			}
		}
	}
	/// <summary>
	/// Invert the analog mapping with the given target for the DPad
	/// </summary>
	/// <param name="target">The given target</param>
	public void InvertDPad(InControl.InputControlType target)
	{
		for (int i = 0; i < AnalogMappings.Count; i++) {
			CustomAnalogMapping analogMapping = AnalogMappings [i];
			if (analogMapping.AnalogTarget == target) {
				analogMapping.Invert = !analogMapping.Invert;
				// Besides flipping Invert, both ranges are replaced: they become Range.Negative
				// when the new Invert is true and Range.Positive when it is false, so any earlier
				// custom ranges are lost.
				analogMapping.SourceRange = analogMapping.Invert ? 
					InControl.InputControlMapping.Range.Negative : InControl.InputControlMapping.Range.Positive;
				analogMapping.TargetRange = analogMapping.Invert ? 
					InControl.InputControlMapping.Range.Negative : InControl.InputControlMapping.Range.Positive;
				AnalogMappings [i] = analogMapping;
			}
		}
	}

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="CustomMappings"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="CustomMappings"/>.</returns>
	public override string ToString() 
	{
		// Calling ToString also shrinks both lists' capacity to their counts; contents and order
		// are unchanged.
		AnalogMappings.TrimExcess();
		ButtonMappings.TrimExcess();
		string buttonData = string.Empty;
		string analogData = string.Empty;
		string result = string.Empty;
		
		foreach(CustomButtonMapping buttonMapping in ButtonMappings)
		{
			// Target enums are written as integers, the form that the string constructor casts
			// back.
			buttonData += 
				string.Format(buttonMappingFormat, 
				              buttonMapping.ButtonHandle, buttonMapping.ButtonIndex, (int)buttonMapping.ButtonTarget);
		}
		
		foreach(CustomAnalogMapping analogMapping in AnalogMappings)
		{
			analogData += 
				string.Format(analogMappingFormat, 
				              analogMapping.AnalogHandle, analogMapping.AnalogIndex, 
				              (int)analogMapping.AnalogTarget, 
				              analogMapping.Invert, 
				              analogMapping.SourceRange.Minimum, analogMapping.SourceRange.Maximum, 
				              analogMapping.TargetRange.Minimum, analogMapping.TargetRange.Maximum);
		}
		return string.Format(customMappingFormat, buttonData, analogData);
	}
}
