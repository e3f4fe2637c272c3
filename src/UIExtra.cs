/*
 * Extra-stage list for world 4. When the panel is prepared, it enables each stage item from saved
 * stage data or debug mode, slides the items in from the side and checks new challenges on the
 * matching menu. In gamepad mode the d-pad moves a selection through seven entries that wraps at
 * both ends and will not land on a disabled stage. The list scrolls so the cursor stays within
 * three rows. Action1 plays the selected stage and Action2 returns to the gamepad menu.
 */
using UnityEngine;

public class UIExtra : PanelUI<UIExtra>
{
    public UIItem_Stage[] ExtraStages;
    public UIItem_Stage[] StagesForPadNavigation;
    public tk2dUIScrollableArea StageList;

    int currentStage;
    int cursorPosition;
    public float DistanceToEnterItems = 1250f;
    public float BaseTimeToEnterItems = 0.25f;
    public float RandomTimeToEnterItems = 0.25f;
    public float GamepadDisplacement = 8.5f;

    UIPositionBar positionBar;
    /// <summary>
    /// Found among the children on first use and set up for seven entries, matching the 0–6 range
    /// that currentStage wraps through.
    /// </summary>
    private UIPositionBar PositionBar
    {
        get
        {
            if (positionBar == null)
            {
                positionBar = gameObject.GetComponentInChildren<UIPositionBar>();
                positionBar.Setup(7f);
            }
            return positionBar;
        }
    }

    public override void PreEnabledUI()
    {
        Log("Setting Extra stages status");
        StageData[] stages = StageData.LoadAllFromWorld(4);
        StageList.ContentLength = StageList.MeasureContentLength();
        // stages is indexed by the same i, so LoadAllFromWorld(4) must return at least as many
        // entries as ExtraStages has.
        for (int i = 0; i < ExtraStages.Length; i++)
        {
            ExtraStages[i].setStatus(stages[i].Enabled || PanelData<DataGame>.i.Debug);
            ExtraStages[i].UpdateUI();
        }
        PanelData<DataStage>.i.setRandomBackgroundScene();
        for (int i = 0; i < ExtraStages.Length; i++)
        {
            enterStageItem(ExtraStages[i]);
        }
        if (DataGame.Orientation == DataGame.OrientationType.Gamepad)
        {
            PanelUI<UIMenu_Gamepad>.UI.checkNewChallenges();
        }
        else
        {
            PanelUI<UIMenu_Top>.UI.checkNewChallenges();
        }
    }

    /// <summary>
    /// Places the item at x = DistanceToEnterItems and moves it to x = 0 on its own row. The
    /// duration is BaseTimeToEnterItems plus a random extra of up to RandomTimeToEnterItems, which
    /// gives 0.25 to 0.5 s with the defaults, so the items arrive out of step.
    /// </summary>
    private void enterStageItem(UIItem_Stage stage)
    {
        stage.CheckNewStatus();
        Vector3 endPosition = stage.transform.localPosition;
        endPosition.x = 0f;
        Vector3 newPosition = new Vector3(DistanceToEnterItems, endPosition.y, endPosition.z);
        stage.transform.localPosition = newPosition;
        stage.gameObject.MoveTo(endPosition, BaseTimeToEnterItems + Random.Range(0f, RandomTimeToEnterItems), 0f,
            EaseType.easeOutSine, true);
    }

    public void StartStage(DataStage.GameType GameType, int World, int Stage)
    {
        Log("Starting stage in mode: " + GameType);
        PanelData<DataMap>.i.StartStage(GameType, World, Stage);
        if (DataGame.Orientation != DataGame.OrientationType.Gamepad)
        {
            PanelUI<UIMenu_Top>.UI.ExtraStagesToggle.IsOn = false;
        }
        StartCoroutine(Disable(true));
    }

    public override void processPadControls()
    {
        if (pad.DPadDown.WasPressed)
        {
            increaseStage();
        }
        if (pad.DPadUp.WasPressed)
        {
            decreaseStage();
        }
        if (pad.Action2.WasPressed)
        {
            PanelUI<UIMenu_Gamepad>.UI.Focus();
            StartCoroutine(PanelUI<UIExtra>.Disable(true));
        }
        if (pad.Action1.WasPressed)
        {
            playSelectedStage();
        }
    }

    /// <summary>
    /// Moves down one entry, wrapping from 6 to 0. If that entry is disabled, currentStage is
    /// restored and nothing moves, so a disabled stage blocks the way rather than being skipped.
    /// cursorPosition is the visible row, 0 to 2; going past row 2 keeps it at 2 and scrolls.
    /// </summary>
    private void increaseStage()
    {
        int tempCurrentStage = currentStage;
        currentStage++;
        if (currentStage > 6)
        {
            currentStage = 0;
        }
        if (stageIsEnabled())
        {
            selectStage();
            cursorPosition++;
            if (cursorPosition > 2)
            {
                cursorPosition = 2;
                scrollDown();
            }
        }
        else
        {
            currentStage = tempCurrentStage;
        }
    }

    /// <summary>
    /// Mirror of increaseStage: wraps from 0 to 6 and scrolls when the cursor would go above row 0.
    /// </summary>
    private void decreaseStage()
    {
        int tempCurrentStage = currentStage;
        currentStage--;
        if (currentStage < 0)
        {
            currentStage = 6;
        }
        if (stageIsEnabled())
        {
            selectStage();
            cursorPosition--;
            if (cursorPosition < 0)
            {
                cursorPosition = 0;
                scrollUp();
            }
        }
        else
        {
            currentStage = tempCurrentStage;
        }
    }

    /// <summary>
    /// A stage counts as playable when its inner item's collider is enabled.
    /// </summary>
    private bool stageIsEnabled()
    {
        UIItem_Stage stage = StagesForPadNavigation[currentStage];
        return stage.InnerUI.collider.enabled;
    }

    private void selectStage()
    {
        StagesForPadNavigation[currentStage].SelfUI.IsOn = true;
        PositionBar.UpdatePosition(currentStage);
    }

    /// <summary>
    /// A normal step moves the list up by GamepadDisplacement. On the wrap from 6 to 0 it instead
    /// moves down four steps, back to the top, and puts the cursor on row 0. With the default 8.5
    /// that is 8.5 per step and 34 for the wrap, four being the scroll room of seven entries seen
    /// three rows at a time.
    /// </summary>
    private void scrollDown()
    {
        if (cursorPosition == 2 && currentStage == 0)
        {
            MoveTo(StageList.gameObject, StageList.transform.localPosition + (Vector3.down * GamepadDisplacement * 4));
            cursorPosition = 0;
        }
        else
        {
            MoveTo(StageList.gameObject, StageList.transform.localPosition + (Vector3.up * GamepadDisplacement));
        }
    }

    /// <summary>
    /// Opposite of scrollDown: one step down, or, on the wrap from 0 to 6, four steps up to the end
    /// with the cursor on row 2.
    /// </summary>
    private void scrollUp()
    {
        if (cursorPosition == 0 && currentStage == 6)
        {
            MoveTo(StageList.gameObject, StageList.transform.localPosition + (Vector3.up * GamepadDisplacement * 4));
            cursorPosition = 2;
        }
        else
        {
            MoveTo(StageList.gameObject, StageList.transform.localPosition + (Vector3.down * GamepadDisplacement));
        }
    }

    /// <summary>
    /// Tweens the local position over 0.15 s, starting from wherever the list is at that moment.
    /// </summary>
    private void MoveTo(GameObject target, Vector3 newPosition)
    {
        iTween.MoveTo(target, iTween.Hash("position", newPosition, "time", 0.15f, "islocal", true, "delay", 0f));
    }

    /// <summary>
    /// Checked again here because currentStage starts at 0, and that entry may itself be disabled.
    /// </summary>
    private void playSelectedStage()
    {
        if (!stageIsEnabled()) { return; }
        StagesForPadNavigation[currentStage].PlayPressed();
    }
}
