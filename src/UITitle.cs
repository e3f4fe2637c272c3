using UnityEngine;
using System.Collections;

/// <summary>
/// Title screen with the cache progress bar. Dismiss opens the first menu of the layout in use.
/// </summary>
public class UITitle : PanelUI<UITitle>
{
	public tk2dUIProgressBar Progress;

	public void setProgress(float Value)
	{
		Log("Progress: " + Value);
		Progress.Value = Value;
	}

	public void Dismiss()
	{
		Log("Dismissing title");
		StartCoroutine(DismissC());
	}

	/// <summary>
	/// Touch layouts get the top and bottom menus; a pad first goes through the controls screen,
	/// which brings the gamepad menu when it is done.
	/// </summary>
	private IEnumerator DismissC()
	{
		yield return StartCoroutine(Disable(true));

		if (Orientation != DataGame.OrientationType.Gamepad)
		{
			Log("Bringing touch menus");
			StartCoroutine(PanelUI<UIMenu_Top>.Enable(true));
			StartCoroutine(PanelUI<UIMenu_Bottom>.Enable(true));
		}
		else
		{
			Log("Bringing controls configuration");
			StartCoroutine(PanelUI<UIConfigureControls>.Enable(true));
		}
	}
}
