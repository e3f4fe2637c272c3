/*
 * Gamepad main menu: the D-pad moves a highlight through the buttons, Action1 opens the
 * highlighted entry's panel, and Action2 or Escape asks the quit question. selectedButton indexes
 * Buttons, ButtonColors and ButtonSelectors together, so the three arrays must line up. Indices 0
 * to 5 map to campaign, extra stages, hangar, skills, options and credits. Every opening action
 * first moves the camera to a position chosen by the input orientation.
 */
using UnityEngine;

public class UIMenu_Gamepad : PanelUI<UIMenu_Gamepad>
{
	const string EXITDIALOG_TITLE = "MENU_EXITDIALOG_TITLE";
    const string EXITDIALOG_MESSAGE = "MENU_EXITDIALOG_MESSAGE";
    const string EXITDIALOG_FIRST = "MENU_EXITDIALOG_FIRST";
    const string EXITDIALOG_SECOND = "MENU_EXITDIALOG_SECOND";

	public tk2dTextMesh NewChallengesLabel;
	public tk2dTextMesh NewSkillsLabel;
	public GameObject[] Buttons;
	public GameObject[] ButtonColors;
	public GameObject[] ButtonSelectors;
	public GameObject Selector;
	public Color SelectedColor = Color.white;
	public Color UnselectedColor = new Color(0.411f, 0.654f, 1f);
	
	bool IsFirstRun = true;
	/// <summary>
	/// -1 until the menu is shown; PostEnabledUI unselects the button selected before and selects
	/// the first button.
	/// </summary>
	int selectedButton = -1;
	
	/// <summary>
	/// Gamepad orientation uses its own camera position; every other orientation uses the survival
	/// position.
	/// </summary>
	DataCamera.Positions cameraPosition
	{
		get
		{
			if(Orientation == DataGame.OrientationType.Gamepad)
				return DataCamera.Positions.SurvivalGamepad;
			return DataCamera.Positions.Survival;
		}
	}
	
	public override void PreEnabledUI()
	{
		checkNewSkills();
        checkNewChallenges();
	}
	
	/// <summary>
	/// Puts the highlight back on the first button at each showing, clearing the old highlight
	/// first.
	/// </summary>
	public override void PostEnabledUI()
	{
		if (selectedButton >= 0)
			unselectButton();
		selectedButton = 0;
		selectButton();
	}
	
	public void checkNewChallenges()
	{
        NewChallengesLabel.gameObject.SetActiveRecursively(PanelData<DataMap>.i.hasNewUnlockedChallenges());
    }
	
    public void checkNewSkills()
    {
        NewSkillsLabel.gameObject.SetActiveRecursively(PanelData<DataHangar>.i.hasNewUnlockedSkills());
    }
	
	public void CampaignToggled()
	{
		PanelData<DataCamera>.i.MoveTo(cameraPosition);
        StartCoroutine(PanelUI<UICampaign>.Enable(true));
	}
	
	public void ExtraStagesToggled()
	{
		PanelData<DataCamera>.i.MoveTo(cameraPosition);
        StartCoroutine(PanelUI<UIExtra>.Enable(true));
	}
	
	public void HangarToggled()
	{
		PanelData<DataCamera>.i.MoveTo(cameraPosition);
        StartCoroutine(PanelUI<UIHangar>.Enable(true));
	}
	
	public void SkillsToggled()
	{
		PanelData<DataCamera>.i.MoveTo(cameraPosition);
        StartCoroutine(PanelUI<UISkills>.Enable(true));
	}
	
	public void OptionsToggled()
	{
		PanelData<DataCamera>.i.MoveTo(cameraPosition);
        PanelData<DataOptions>.i.LoadData(true, false);
        StartCoroutine(PanelUI<UIOptions>.Enable(true));
	}
	
	public void CreditsToggled()
	{
		PanelData<DataCamera>.i.MoveTo(cameraPosition);
        StartCoroutine(PanelUI<UICredits>.Enable(true));
	}
	
	public void ExitToggled()
	{
		PanelData<DataDialog>.i.MakeQuestion(
            Localization.instance.Get(EXITDIALOG_TITLE),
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
	
    private System.Collections.IEnumerator ExitResponseC(DataDialog.DialogResponseType response)
    {
		// In this menu First is the quit answer; any other answer gives focus back to the menu.
		if(response == DataDialog.DialogResponseType.First)
		{	
			PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Exit);
			PanelData<DataGame>.i.QuitGame();
        }
        else Focus();
		yield break;
    }
	
	public override void processPadControls()
	{
		// Moving past either end wraps around: up from 0 goes to the last selector index, and down
		// from the last goes to 0.
		if (pad.DPadUp.WasPressed)
		{
			unselectButton();
			selectedButton--;
			if (selectedButton < 0)
				selectedButton = ButtonSelectors.Length - 1;
			
			selectButton();
		}
		
		if (pad.DPadDown.WasPressed)
		{
			unselectButton();
			selectedButton++;
			if (selectedButton >= ButtonSelectors.Length)
				selectedButton = 0;
			
			selectButton();
		}
		
		if (pad.Action2.WasPressed || Input.GetKeyDown(KeyCode.Escape))
		{
			ExitToggled();
		}
		
		// Selector indices above 5 open nothing.
		if (pad.Action1.WasPressed)
		{
			switch(selectedButton)
			{
				case 0: CampaignToggled(); break;
				case 1: ExtraStagesToggled(); break;
				case 2: HangarToggled(); break;
				case 3: SkillsToggled(); break;
				case 4: OptionsToggled(); break;
				case 5: CreditsToggled(); break;
			}
		}
	}
	
	void selectButton()
	{
		ButtonColors[selectedButton].GetComponent<tk2dSlicedSprite>().color = SelectedColor;
		ButtonSelectors[selectedButton].SetActive(true);
		// The highlighted button grows to 110 percent over 0.1 seconds. The shared selector is
		// placed 1 lower on z and 0.5 lower on y than the button's world position.
		Buttons[selectedButton].ScaleTo(Vector3.one * 1.1f, 0.1f, 0f);
		Selector.SetActive(true);
		
		Vector3 position = Buttons[selectedButton].transform.position;
		position.z -= 1.0f;
		position.y -= 0.5f;
		Selector.transform.position = position;
	}
	
	void unselectButton()
	{
		// Restores the color, hides this button's selector and scales the button back to normal.
		// The shared Selector stays visible until the next selectButton moves it.
		ButtonColors[selectedButton].GetComponent<tk2dSlicedSprite>().color = UnselectedColor;
		ButtonSelectors[selectedButton].SetActive(false);
		Buttons[selectedButton].ScaleTo(Vector3.one, 0.1f, 0f);
	}
}
