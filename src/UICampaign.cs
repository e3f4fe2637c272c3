/*
 * Drives a campaign panel with four world tabs, each holding a grid of stage items. Before the
 * panel shows, it hides every grid and position bar and greys all tab borders. It then selects a
 * world: the one saved in settings on first load, otherwise the one recorded in map data.
 * Selecting a world activates its grid, slides its stages in, applies saved stage status,
 * highlights its tab and records it as last selected. Gamepad input cycles worlds with wraparound
 * and moves a per-world stage index and cursor row, scrolling the grid when the cursor passes the
 * visible rows.
 */
using System.Linq;
using UnityEngine;

public class UICampaign : PanelUI<UICampaign>
{
    public tk2dUIToggleControl[] WorldToggles;
    public tk2dSlicedSprite[] WorldTogglesBorders;
    public GameObject[] WorldGrids;
    public UIPositionBar[] WorldPositions;
    /// <summary>
    /// Index into the world arrays; gamepad wraparound keeps it within 0..3.
    /// </summary>
    private int currentWorld;

    /// <summary>
    /// Local x offset that stage items start from before sliding to x 0. Each slide takes BaseTime
    /// plus a random 0..RandomTime, so 0.25 to 0.5 seconds with the defaults.
    /// </summary>
    public float DistanceToEnterItems = 1250f;
    public float BaseTimeToEnterItems = 0.25f;
    public float RandomTimeToEnterItems = 0.25f;
    public Color SelectedGroupColor = Color.gray;
    public Color UnselectedGroupColor = new Color(0.5f, 0.5f, 0.5f, 1);
    /// <summary>
    /// World-space distance the grid moves for one scrolled row; wrapping between the first and
    /// last stage moves it seven rows.
    /// </summary>
    public float GamepadDisplacement = 8f;

    public override void PreEnabledUI()
    {
        Log("Setting campaign stages status");

        disableAllWorldStageGrids();
        removeBorderColorFromToggles();

        if (isLoadingForFirstTime)
        {
	        loadLastWorldFromSettings();
        }
        else
        {
            loadLastWorldFromHangar();
        }
    }

    private void removeBorderColorFromToggles()
    {
        // -1 matches no border index, so every border gets UnselectedGroupColor.
        setBorderColor(-1);
    }

    private void disableAllWorldStageGrids()
    {
        for (int WorldIndex = 0; WorldIndex < WorldGrids.Length; WorldIndex++)
        {
            WorldGrids[WorldIndex].gameObject.SetActiveRecursively(false);

            // WorldPositions may be shorter than WorldGrids, so each bar access is length-checked.
            if (WorldPositions.Length > WorldIndex)
            {
                WorldPositions[WorldIndex].gameObject.SetActive(false);
            }
        }
    }

    private void loadLastWorldFromSettings()
    {
        Log("Restoring last played world");
        int[] selectedWorldAndStage = (int[])PanelData<DataSettings>.i.GetLastStage().Clone();
        // Element 0 of the saved last-stage array is taken as the world index.
        int selectedWorld = selectedWorldAndStage[0];
        setWorldButtonSelected(selectedWorld);
    }

    private void loadLastWorldFromHangar()
    {
        Log("Toggling world: " + PanelData<DataMap>.i.LastSelectedWorld);
        setWorldButtonSelected(PanelData<DataMap>.i.LastSelectedWorld);
    }

    private void setWorldButtonSelected(int selectedWorld)
    {
        WorldToggles[selectedWorld].IsOn = true;
        setToggleButtonStatus(selectedWorld, true);
        // ShowWorld, reached through this call, also stores the world as last selected.
        ToggleWorld(true, selectedWorld);
        currentWorld = selectedWorld;
    }

    private void ShowWorld(int WorldIndex)
    {
        saveLastPlayedWorld(WorldIndex);

        var stages = getAllstagesFromWorld(WorldIndex);

        Log(string.Format("Found [{0}] stages for world [{1}]", stages.Length, WorldGrids[WorldIndex]));

        Log("Loading stage data from user settings");
        var worldData = StageData.LoadAllFromWorld(WorldIndex);

        for (var stageIndex = 0; stageIndex < stages.Length; stageIndex++)
        {
            enterStageItem(stages[stageIndex]);

            if (stages[stageIndex].SelfUI.IsOn)
            {
                // Background id is world * 10 + stage, so world 2, stage 3 gives 23. Only the
                // stage whose toggle is on sets it.
                PanelData<DataStage>.i.setBackgroundScene(stages[stageIndex].WorldIndex * 10 + stages[stageIndex].StageIndex);
            }

            // Saved data is matched to UI items by position, in the order GetComponentsInChildren
            // returns them.
            updateCampaignStageStatus(worldData, stages, stageIndex);
        }

        // Fixed bounds 0..3 require four toggles. Only the shown world is highlighted and has its
        // click collider disabled.
        for (int WorldToggleIndex = 0; WorldToggleIndex <= 3; WorldToggleIndex++)
        {
            setToggleButtonStatus(WorldToggleIndex, WorldToggleIndex == WorldIndex);
        }

        if (WorldPositions.Length > WorldIndex)
        {
            // The bar shows this world's remembered gamepad stage index.
            WorldPositions[WorldIndex].UpdatePosition(currentStage[WorldIndex]);
        }
    }

    private void enterStageItem(UIItem_CampaignStage stage)
    {
        Log("Stage item entering: " + stage);

        Vector3 destiny = stage.transform.localPosition;
        // The destination keeps the item's y and z but lands at x 0.
        destiny.x = 0;

        var origin = new Vector3(DistanceToEnterItems, destiny.y, destiny.z);
        stage.transform.localPosition = origin;

        stage.gameObject.MoveTo(destiny, BaseTimeToEnterItems + Random.Range(0f, RandomTimeToEnterItems), 0f, EaseType.easeOutSine, true);
    }

    private static void saveLastPlayedWorld(int WorldIndex)
    
    {
        PanelData<DataMap>.i.LastSelectedWorld = WorldIndex;
    }

    private UIItem_CampaignStage[] getAllstagesFromWorld(int WorldIndex)
    {
        return WorldGrids[WorldIndex].GetComponentsInChildren<UIItem_CampaignStage>();
    }

    private void updateCampaignStageStatus(StageData[] worldData, UIItem_CampaignStage[] uiStages, int stageIndex)
    {
        var stageData = worldData[stageIndex];

        uiStages[stageIndex].setStatus(
            stageData.Enabled || PanelData<DataGame>.i.Debug,
            stageData.Clear,
            stageData.PerfectCoins,
            stageData.PerfectHull,
            stageData.PerfectKill);

        uiStages[stageIndex].UpdateUI();

        Log(string.Format("Setting stage [{0}] status, Enabled: [{1}], Clear: [{2}]",
                          stageIndex, stageData.Enabled, stageData.Clear));
    }

    public void ToggleWorld(bool State, int WorldIndex)
    {
        Log(string.Format("Toggling world [{0}], new state [{1}]", WorldIndex, State));
        // Disabling the collider while on stops the active tab from being clicked again.
        WorldToggles[WorldIndex].uiItem.GetComponent<BoxCollider>().enabled = !State;
        WorldGrids[WorldIndex].gameObject.SetActiveRecursively(State);

        if (WorldPositions.Length > WorldIndex)
        {
            WorldPositions[WorldIndex].gameObject.SetActive(State);
        }

        // Only switching a world on shows it and plays the sound; switching off just hides it.
        if (State)
        {
            ShowWorld(WorldIndex);
        }

        if (State)
        {
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
        }
    }

    public void setToggleButtonStatus(int groupIndex, bool newState)
    {
        // Switching off does not touch the borders; ShowWorld reassigns them when another world
        // turns on.
        WorldToggles[groupIndex].uiItem.GetComponent<BoxCollider>().enabled = !newState;
        WorldToggles[groupIndex].onStateGO.SetActiveRecursively(newState);

        if (newState)
        {
            setBorderColor(groupIndex);
        }
    }

    private void setBorderColor(int groupIndex)
    {
        for (int index = 0; index < WorldTogglesBorders.Length; index++)
        {
            WorldTogglesBorders[index].color = index == groupIndex ? SelectedGroupColor : UnselectedGroupColor;
        }
    }

    public void ToggleWorld1(tk2dUIToggleButton button) { ToggleWorld(button.IsOn, 0); }
    public void ToggleWorld2(tk2dUIToggleButton button) { ToggleWorld(button.IsOn, 1); }
    public void ToggleWorld3(tk2dUIToggleButton button) { ToggleWorld(button.IsOn, 2); }
    public void ToggleWorld4(tk2dUIToggleButton button) { ToggleWorld(button.IsOn, 3); }

    public void StartStage(int World, int Stage)
    {
        Log("Staring campaign stage");
        PanelData<DataMap>.i.StartStage(DataStage.GameType.Campaign, World, Stage);

	    // The top-menu campaign toggle is cleared in every orientation except gamepad.
	    if (Orientation != DataGame.OrientationType.Gamepad)
	    {
	    	PanelUI<UIMenu_Top>.UI.CampaignToggle.IsOn = false;
	    }
    }

    /// <summary>
    /// Per-world arrays of four. currentStage holds a stage index 0..9, and cursorPosition holds
    /// the visible row 0..2 of that stage.
    /// </summary>
    int[] currentStage = new int[4];
    int[] cursorPosition = new int[4];
    public override void processPadControls()
    {
        if (pad.LeftBumper.WasPressed || pad.DPadLeft.WasPressed) { decreaseWorld(); }

        if (pad.RightBumper.WasPressed || pad.DPadRight.WasPressed) { increaseWorld(); }

        if (pad.DPadDown.WasPressed) { increaseStage(); }
        
        if (pad.DPadUp.WasPressed) { decreaseStage(); }

        // Action2 returns focus to the gamepad menu and disables this panel; Action1 plays the
        // highlighted stage.
        if (pad.Action2.WasPressed) { UIMenu_Gamepad.UI.Focus(); StartCoroutine(Disable(true)); }

        if (pad.Action1.WasPressed) { playSelectedStage(); }
    }

    private void decreaseWorld()
    {
        currentWorld--;

        if (currentWorld < 0)
        {
            currentWorld = 3;
        }

        WorldToggles[currentWorld].IsOn = true;
    }

    private void increaseWorld()
    {
        currentWorld++;

        if (currentWorld > 3)
        {
            currentWorld = 0;
        }

        WorldToggles[currentWorld].IsOn = true;
    }

    private void increaseStage()
    {
        var oldStage = currentStage[currentWorld];

        currentStage[currentWorld]++;

        // Wraps 9 to 0, which assumes ten stage items per grid.
        if (currentStage[currentWorld] > 9)
        {
            currentStage[currentWorld] = 0;
        }

        // A disabled target stage restores the old index, so the cursor cannot move onto or past
        // locked stages.
        if (stageIsEnabled())
        {
            selectStage();

            cursorPosition[currentWorld]++;

            // The cursor row stops at 2, and the grid scrolls instead.
            if (cursorPosition[currentWorld] > 2)
            {
                cursorPosition[currentWorld] = 2;
                scrollDown();
            }
        }
        else
        {
            currentStage[currentWorld] = oldStage;
        }
    }

    private void decreaseStage()
    {
        var oldStage = currentStage[currentWorld];

        // Mirrors increaseStage: wraps 0 to 9, refuses disabled stages and stops the row at 0.
        currentStage[currentWorld]--;

        if (currentStage[currentWorld] < 0)
        {
            currentStage[currentWorld] = 9;
        }

        if (stageIsEnabled())
        {
            selectStage();

            cursorPosition[currentWorld]--;

            if (cursorPosition[currentWorld] < 0)
            {
                cursorPosition[currentWorld] = 0;
                scrollUp();
            }
        }
        else
        {
            currentStage[currentWorld] = oldStage;
        }
    }

    private bool stageIsEnabled()
    {
        // A stage counts as enabled when its inner item's collider is enabled. The children are
        // looked up again on every call.
        var stage = getAllstagesFromWorld(currentWorld)[currentStage[currentWorld]];

        return stage.InnerUI.collider.enabled;
    }

    private void selectStage()
    {
        var stage = getAllstagesFromWorld(currentWorld)[currentStage[currentWorld]];

        stage.SelfUI.IsOn = true;

        WorldPositions[currentWorld].UpdatePosition(currentStage[currentWorld]);
    }

    private void scrollDown()
    {
        // Row 2 at stage 0 means the index just wrapped from 9. The grid moves down seven steps
        // back to the top (56 units with the default 8) and the cursor returns to row 0. Otherwise
        // the grid moves up one step.
        if (cursorPosition[currentWorld] == 2 && currentStage[currentWorld] == 0)
        {
            MoveTo(WorldGrids[currentWorld].gameObject, WorldGrids[currentWorld].transform.position + Vector3.down * GamepadDisplacement * 7f);
            cursorPosition[currentWorld] = 0;
        }
        else
        {
            MoveTo(WorldGrids[currentWorld].gameObject, WorldGrids[currentWorld].transform.position + Vector3.up * GamepadDisplacement);
        }
    }

    private void scrollUp()
    {
        // Row 0 at stage 9 means the index just wrapped from 0. The grid moves up seven steps to
        // the bottom and the cursor jumps to row 2. Otherwise the grid moves down one step.
        if (cursorPosition[currentWorld] == 0 && currentStage[currentWorld] == 9)
        {
            MoveTo(WorldGrids[currentWorld].gameObject, WorldGrids[currentWorld].transform.position + Vector3.up * GamepadDisplacement * 7f);
            cursorPosition[currentWorld] = 2;
        }
        else
        {
            MoveTo(WorldGrids[currentWorld].gameObject, WorldGrids[currentWorld].transform.position + Vector3.down * GamepadDisplacement);
        }
    }

    private void MoveTo(GameObject target, Vector3 newPosition)
    {
        // Moves over 0.15 seconds with no delay.
        target.MoveTo(newPosition, 0.15f, 0f);
    }

    private void playSelectedStage()
    {
        // Uses the same enabled check as navigation, so a locked stage cannot start from the
        // gamepad.
        if (!stageIsEnabled()) { return; }
        var stage = getAllstagesFromWorld(currentWorld)[currentStage[currentWorld]];

        stage.PlayPressed();
        StartCoroutine(Disable(true));
    }

    void Awake()
    {
        // Binds each toggle to a handler with a fixed world index 0..3; WorldToggles must have
        // four entries.
        WorldToggles[0].OnToggle += ToggleWorld1;
        WorldToggles[1].OnToggle += ToggleWorld2;
        WorldToggles[2].OnToggle += ToggleWorld3;
        WorldToggles[3].OnToggle += ToggleWorld4;
    }
}
