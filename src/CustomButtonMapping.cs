using System;

/// <summary>
/// One button of a custom pad mapping: the raw button ButtonIndex (named ButtonHandle on the
/// device) drives the control ButtonTarget.
/// </summary>
[Serializable]
public class CustomButtonMapping
{
	public string ButtonHandle;
	public int ButtonIndex;
	public InControl.InputControlType ButtonTarget;
}
