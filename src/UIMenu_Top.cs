/*
 * Top menu bar with two toggles that open and close the campaign panel and the extra-stages panel,
 * and a label shown only while new challenges are unlocked. Every enable turns the toggle
 * colliders back on and refreshes that label. Every disable turns the colliders off first, so the
 * toggles can't be pressed while the bar is hiding.
 */
using UnityEngine;

public class UIMenu_Top : PanelUI<UIMenu_Top>
{
	private bool IsFirstRun = true;
	
	public tk2dUIToggleControl CampaignToggle;
	public tk2dUIToggleControl ExtraStagesToggle; 
	public tk2dTextMesh NewChallengesLabel;
	
	public override void PreEnabledUI ()
	{
		enableButtons();
		checkNewChallenges();
		
		// PreEnabledUI runs on every show, so the toggle handlers are attached only on the first
		// one. Without the flag, each show would add another subscription and one toggle press
		// would run its handler several times.
		if (IsFirstRun)
		{
			Log("First run, linking toggle events");
			CampaignToggle.OnToggle += CampaignToggled;
			ExtraStagesToggle.OnToggle += ExtraStagesToggled;
			IsFirstRun = false;
		}
	}
	
	public void checkNewChallenges()
	{
		NewChallengesLabel.gameObject.SetActiveRecursively(PanelData<DataMap>.i.hasNewUnlockedChallenges());
	}
	
	public override void PostEnabledUI()
	{
	
	}

	/// <summary>
	/// If the rewards panel is open, this closes it before either panel is switched. It then always
	/// lets the toggle go ahead.
	/// </summary>
	private bool CanToggle()
	{
		if (PanelUI<UIRewards>.IsShowing) { StartCoroutine(PanelUI<UIRewards>.Disable()); }
		
		return true;
	}
	
	public void CampaignToggled (tk2dUIToggleButton button)
	{
		if (!CanToggle()) { return; }
		
		Log("Campaign toggled: "+button.IsOn);

		
		if (button.IsOn)
		{
			PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Survival);
			StartCoroutine(PanelUI<UICampaign>.Enable());
		}
		else if (PanelUI<UICampaign>.Enabled) 
		{ 
			StartCoroutine(PanelUI<UICampaign>.Disable());
		}
	}
	
	public void ExtraStagesToggled (tk2dUIToggleButton button)
	{
		if (!CanToggle()) { return; }
		
		Log("Survival toggled: "+button.IsOn); 
		
		
		
		if (button.IsOn)
		{
			PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Survival);
			StartCoroutine(PanelUI<UIExtra>.Enable());
		}
		else if (PanelUI<UIExtra>.Enabled) 
		{ 
			StartCoroutine(PanelUI<UIExtra>.Disable());
		}
	}
	
	public void disableButtons()
	{
		CampaignToggle.uiItem.collider.enabled = false;
		ExtraStagesToggle.uiItem.collider.enabled = false;
	}
	
	public void enableButtons()
	{
		CampaignToggle.uiItem.collider.enabled = true;
		ExtraStagesToggle.uiItem.collider.enabled = true;
	}
	
	public override void PreDisableUI()
	{
		base.PreDisableUI ();
		
		disableButtons();
	}
}
