/*
 * Button handlers for the pause menu. Resume toggles the pause off, options loads the settings and
 * swaps this panel for the options panel, and exit marks the stage as fled before finishing it.
 */
using UnityEngine;

public class UIPause : PanelUI<UIPause> 
{	
	public void Resume ()
	{
		Log("Resuming the game");
		PanelData<DataStage>.i.TogglePause();
	}

	public void ShowOptions ()
	{
		Log("Showing options");
		PanelData<DataOptions>.i.LoadData(true, true);
		// Both coroutines run on DataGame's instance rather than on this panel, which is the one
		// being disabled.
		PanelData<DataGame>.i.StartCoroutine(UIOptions.Enable());
		PanelData<DataGame>.i.StartCoroutine(UIPause.Disable());
	}

	public void Exit ()
	{
		Log("Fleeing the stage");
		PanelData<DataStage>.i.hasFleed = true;
		PanelData<DataStage>.i.FinishStage(true);
	}
}
