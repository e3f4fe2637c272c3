using UnityEngine;
using System;

/// <summary>
/// Tutorial shown before the first stage. Continue, tapped or pressed with Action1, ends it and
/// calls back the stage that opened it.
/// </summary>
public class UITutorial : PanelUI<UITutorial>
{
	public tk2dUIItem ContinueButton;

	private bool IsFirstRun = true;
	private Action callback;

	public override void PreEnabledUI()
	{
		if (IsFirstRun)
		{
			Log("First run, linking continue button");
			if (ContinueButton != null)
				ContinueButton.OnClick += Continue;
			IsFirstRun = false;
		}
	}

	public void setCallbackFunction(Action Callback)
	{
		callback = Callback;
	}

	/// <summary>
	/// The callback is cleared before it runs, so a second press does not finish twice.
	/// </summary>
	public void Continue()
	{
		Log("Tutorial finished");
		Action finished = callback;
		callback = null;
		if (finished != null)
			finished();
	}

	public override void processPadControls()
	{
		if (pad.Action1.WasPressed)
		{
			Continue();
		}
	}
}
