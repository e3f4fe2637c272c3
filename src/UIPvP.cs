/*
 * Shows every PvP stage as disabled each time the panel opens. Starting a stage only logs a
 * message.
 */
using UnityEngine;

public class UIPvP : PanelUI<UIPvP> 
{
	public UIItem_Stage[] PvPStages;
	
	
	public override void PreEnabledUI ()
	{
		Log("Disabling all stages until PvP is implemented");
		for (int i = 0; i < PvPStages.Length; i++)
		{
			PvPStages[i].setStatus(false);
			PvPStages[i].UpdateUI();
		}
	}

	public void StartStage ()
	{
		Log("PvP is not implemented, returning to main menu");
	}
}
