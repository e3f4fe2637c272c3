using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rewards screen after a stage: works out the stage's rewards, shows one row each, and offers to
/// play again, play the next stage or go back to the menu.
/// </summary>
public class UIRewards : PanelUI<UIRewards>
{
	public UIItem_Rewards[] RewardItems = new UIItem_Rewards[0];
	public GameObject PlayNextButton;

	private bool canPlayNext;

	/// <summary>
	/// UpdateStageStatus banks the money and unlocks stages, so it runs once each time the panel
	/// opens.
	/// </summary>
	public override void PreEnabledUI()
	{
		Log("Calculating rewards");
		List<DataRewards.RewardStatus> rows = PanelData<DataRewards>.i.UpdateStageStatus();
		for (int i = 0; i < RewardItems.Length; i++)
		{
			if (i < rows.Count)
			{
				Log(string.Format("Row: {0} {1} x{2}{3}", rows[i].Label, rows[i].Value.ToString("N0"), rows[i].Multiplier, rows[i].HasStar ? " perfect" : ""));
				RewardItems[i].gameObject.SetActive(true);
				RewardItems[i].SetStatus(rows[i]);
			}
			else
			{
				RewardItems[i].gameObject.SetActive(false);
			}
		}

		canPlayNext = PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign && PanelData<DataRewards>.i.nextStageIsUnlocked();
		Log("Next stage available: " + canPlayNext);
		if (PlayNextButton != null)
			PlayNextButton.SetActive(canPlayNext);
	}

	public void PlayAgain()
	{
		Log("Playing again");
		StartCoroutine(Disable(true));
		PanelData<DataStage>.i.PlayAgain();
	}

	public void PlayNext()
	{
		if (!canPlayNext)
			return;
		Log("Playing next stage");
		StartCoroutine(Disable(true));
		PanelData<DataStage>.i.PlayNext();
	}

	/// <summary>
	/// Touch layouts already show their menus behind the rewards; a pad gets the gamepad menu.
	/// </summary>
	public void BackToMenu()
	{
		Log("Back to menu");
		StartCoroutine(Disable(true));
		if (Orientation == DataGame.OrientationType.Gamepad)
		{
			StartCoroutine(PanelUI<UIMenu_Gamepad>.Enable(true));
		}
	}

	public override void processPadControls()
	{
		if (pad.Action1.WasPressed)
		{
			PlayAgain();
		}
		else if (pad.Action3.WasPressed)
		{
			PlayNext();
		}
		else if (pad.Action2.WasPressed)
		{
			BackToMenu();
		}
	}
}
