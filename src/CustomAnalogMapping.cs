using System;

/// <summary>
/// One analog axis of a custom pad mapping: the raw axis AnalogIndex (named AnalogHandle on the
/// device) drives the control AnalogTarget, read over SourceRange and written over TargetRange,
/// optionally inverted.
/// </summary>
[Serializable]
public class CustomAnalogMapping
{
	public string AnalogHandle;
	public int AnalogIndex;
	public InControl.InputControlType AnalogTarget;
	public bool Invert;
	public InControl.InputControlMapping.Range SourceRange;
	public InControl.InputControlMapping.Range TargetRange;
}
