namespace InControl
{
	/// <summary>
	/// A pad profile built at run time from the player's own mapping (saved by the controller
	/// configuration wizard): each custom button and analog becomes a mapping from its raw index to
	/// its control, in the order the wizard recorded them. Several analog mappings may read the
	/// same axis (the two halves of a d-pad axis).
	/// </summary>
	public class RuntimeProfile : UnityInputDeviceProfile
	{
		public RuntimeProfile(CustomMappings mappings, string name)
		{
			Name = name;
			foreach (CustomButtonMapping buttonMapping in mappings.ButtonMappings)
			{
				ButtonMappings.Add(new InputControlMapping {
					Handle = buttonMapping.ButtonHandle,
					Source = buttonMapping.ButtonIndex,
					Target = buttonMapping.ButtonTarget
				});
			}
			foreach (CustomAnalogMapping analogMapping in mappings.AnalogMappings)
			{
				AnalogMappings.Add(new InputControlMapping {
					Handle = analogMapping.AnalogHandle,
					Source = analogMapping.AnalogIndex,
					Target = analogMapping.AnalogTarget,
					Invert = analogMapping.Invert,
					SourceRange = analogMapping.SourceRange,
					TargetRange = analogMapping.TargetRange
				});
			}
		}
	}
}
