/*
 * Bottom menu of the main screen: each toggle moves the camera and opens or closes a panel, and
 * the exit toggle or Escape asks a quit question. Toggle handlers are attached only on the first
 * PreEnabledUI, so showing the menu again does not subscribe them twice. PreEnabledUI and
 * PreDisableUI switch the buttons' colliders on and off. Every handler first goes through
 * CanToggle, which closes a showing rewards panel.
 */
using UnityEngine;
using System.Collections;

public class UIMenu_Bottom : PanelUI<UIMenu_Bottom>
{
    const string EXITDIALOG_TITLE = "MENU_EXITDIALOG_TITLE";
    const string EXITDIALOG_MESSAGE = "MENU_EXITDIALOG_MESSAGE";
    const string EXITDIALOG_FIRST = "MENU_EXITDIALOG_FIRST";
    const string EXITDIALOG_SECOND = "MENU_EXITDIALOG_SECOND";

    public tk2dUIToggleControl HangarToggle;
    public tk2dUIToggleControl SkillsToggle;
	public tk2dUIToggleControl OptionsToggle;
	public tk2dUIToggleControl CreditsToggle;
	public tk2dUIToggleControl ExitToggle;
    public tk2dTextMesh NewSkillsLabel;
	
    /// <summary>
    /// Guards the one-time event subscription in PreEnabledUI.
    /// </summary>
    bool IsFirstRun = true;
	
    public override void PreEnabledUI()
    {
        enableButtons();
        if (IsFirstRun)
        {
            Log("First run, linking toggle events");
            HangarToggle.OnToggle += HangarToggled;
            SkillsToggle.OnToggle += SkillsToggled;
            OptionsToggle.OnToggle += OptionsToggled;
            CreditsToggle.OnToggle += CreditsToggled;
			if(ExitToggle != null)
				ExitToggle.OnToggle += (a) => ExitToggled(ExitToggle.IsOn);
            IsFirstRun = false;
        }
        checkNewSkills();
    }

    public void checkNewSkills()
    {
        NewSkillsLabel.gameObject.SetActiveRecursively(PanelData<DataHangar>.i.hasNewUnlockedSkills());
    }

    /// <summary>
    /// Always allows the toggle. Its only effect is to start closing the rewards panel when that
    /// panel is showing.
    /// </summary>
    private bool CanToggle()
    {
        if (PanelUI<UIRewards>.IsShowing)
            StartCoroutine(PanelUI<UIRewards>.Disable(true));
        return true;
    }

    public void HangarToggled(tk2dUIToggleButton button)
    {
        if (!CanToggle())
            return;
        Log("Hangar toggled: " + button.IsOn);
        if (button.IsOn)
        {
            PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Survival);
            StartCoroutine(PanelUI<UIHangar>.Enable(true));
        }
        else
        {
            StartCoroutine(PanelUI<UIHangar>.Disable(true));
        }
    }

    public void SkillsToggled(tk2dUIToggleButton button)
    {
        if (!CanToggle())
            return;
        Log("Skills toggled: " + button.IsOn);
        if (button.IsOn)
        {
            PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Survival);
            StartCoroutine(PanelUI<UISkills>.Enable(true));
        }
        else
        {
            StartCoroutine(PanelUI<UISkills>.Disable(true));
        }
    }

    public void OptionsToggled(tk2dUIToggleButton button)
    {
        if (!CanToggle())
            return;
        Log("Options toggled: " + button.IsOn);
        if (button.IsOn)
        {
            PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Survival);
            // The options data is loaded again every time the options panel is opened.
            PanelData<DataOptions>.i.LoadData(true, false);
            StartCoroutine(PanelUI<UIOptions>.Enable(true));
        }
        else
            StartCoroutine(PanelUI<UIOptions>.Disable(true));
    }

    public void CreditsToggled(tk2dUIToggleButton button)
    {
        if (!CanToggle())
            return;
        Log("Credits toggled: " + button.IsOn);
        if (button.IsOn)
        {
            PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Credits);
            StartCoroutine(PanelUI<UICredits>.Enable(true));
        }
        else
            StartCoroutine(PanelUI<UICredits>.Disable(true));
    }

    /// <summary>
    /// Only switching the toggle on asks the question; switching it off does nothing after the
    /// rewards check.
    /// </summary>
    public void ExitToggled(bool IsOn)
    {
        if (!CanToggle())
            return;
        Log("Exit toggled: " + IsOn);
        if (IsOn)
            PanelData<DataDialog>.i.MakeQuestion(
                Localization.instance.Get( EXITDIALOG_TITLE),
                Localization.instance.Get(EXITDIALOG_MESSAGE),
                Localization.instance.Get(EXITDIALOG_FIRST),
                Localization.instance.Get(EXITDIALOG_SECOND), 
                ExitResponse
            );
    }

    public void ExitResponse(DataDialog.DialogResponseType Response)
    {
        StartCoroutine(ExitResponseC(Response));
    }

    /// <summary>
    /// Resets the exit toggle for either answer. Only the Second answer moves the camera to the
    /// exit position and quits.
    /// </summary>
    private IEnumerator ExitResponseC(DataDialog.DialogResponseType response)
    {
        if (ExitToggle != null)
            ExitToggle.IsOn = false;
        if (response == DataDialog.DialogResponseType.Second)
        {
            PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Exit);
            PanelData<DataGame>.i.QuitGame();
        }
        yield break;
    }

    public void disableButtons()
    {
        HangarToggle.uiItem.collider.enabled = false;
        SkillsToggle.uiItem.collider.enabled = false;
        OptionsToggle.uiItem.collider.enabled = false;
        CreditsToggle.uiItem.collider.enabled = false;
		if(ExitToggle != null)
        	ExitToggle.uiItem.collider.enabled = false;
    }

    public void enableButtons()
    {
        HangarToggle.uiItem.collider.enabled = true;
        SkillsToggle.uiItem.collider.enabled = true;
        OptionsToggle.uiItem.collider.enabled = true;
        CreditsToggle.uiItem.collider.enabled = true;
		if(ExitToggle != null)
        	ExitToggle.uiItem.collider.enabled = true;
    }

    public override void PreDisableUI()
    {
        disableButtons();
    }

    /// <summary>
    /// With an exit toggle, Escape switches it on and relies on its toggle event to reach
    /// ExitToggled. Without one, it calls ExitToggled directly.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			if (ExitToggle != null)
				ExitToggle.IsOn = true;
			else ExitToggled(true);
        }
    }
	
}
