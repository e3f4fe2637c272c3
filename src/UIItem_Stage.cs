/*
 * Handles one selectable stage entry: toggling it shows or hides its play button, and pressing
 * play starts the stage through the extra-stages or PvP panel, depending on GameType. Awake hooks
 * PlayPressed to the play button's click event.
 */
using UnityEngine;

public class UIItem_Stage : UIItem
{
    public tk2dUIItem PlayButton;
    public tk2dTextMesh NewLabel;
    public DataStage.GameType GameType;
	public int BossIndex;
	public int StageIndex;

    /// <summary>
    /// Shows the new label for a newly unlocked challenge and clears its flag so it appears once.
    /// When the flag is absent the label is left as it is.
    /// </summary>
    public override void CheckNewStatus()
    {
        if (PanelData<DataMap>.i.hasNewUnlockedChallenge(StageIndex))
        {
            NewLabel.gameObject.SetActiveRecursively(true);
            PanelData<DataMap>.i.removeNewUnlockedChallenge(StageIndex);
        }
    }

    /// <summary>
    /// True only when the requested flag and the item's own Enabled flag are both set and the stage
    /// has a game type.
    /// </summary>
    public override bool IsEnabled(bool Enabled)
    {
        if (Enabled && this.Enabled && GameType != DataStage.GameType.None)
            return true;
        return false;
    }

    public override void UpdateUI()
    {
        checkStateChanged(SelfUI);
    }

    public override void checkStateChanged(tk2dUIToggleButton button)
    {
        PlayButton.gameObject.SetActiveRecursively(button.IsOn);
        base.checkStateChanged(button);
        // Outside the campaign, toggling an entry while the extra panel is showing picks a random
        // background scene.
        if (GameType != DataStage.GameType.Campaign && PanelUI<UIExtra>.IsShowing)
        {
            PanelData<DataStage>.i.setRandomBackgroundScene();
        }
    }

    protected override bool canPlaySound()
    {
        return SelfUI.IsOn && PanelUI<UIExtra>.IsShowing;
    }

    public virtual void PlayPressed()
    {
        PanelData<DataMap>.i.Log(PanelUI<UICampaign>.UI, "Play button pressed for: " + Title);

		// BossBattle and Survival start through the extra panel with BossIndex, and None and
		// Custom go to the PvP panel. Campaign and any other type do nothing here.
		switch(GameType)
		{
			case DataStage.GameType.BossBattle:
			case DataStage.GameType.Survival:
				PanelUI<UIExtra>.UI.StartStage(GameType, 0, BossIndex);
				break;
		
			case DataStage.GameType.None:
			case DataStage.GameType.Custom:
				PanelUI<UIPvP>.UI.StartStage();
				break;
		}
    }

    public override void Awake()
    {
        base.Awake();
        PlayButton.OnClick += PlayPressed;
    }
}
