/*
 * Gamepad pause menu. It highlights one of its buttons by recoloring it, showing that button's
 * selector object and placing a shared Selector just below it. Up and down move the highlight with
 * wrap-around, Action1 activates the highlighted button, and Action2 toggles the pause off. The
 * three button arrays must line up index for index.
 */
using UnityEngine;

public class UIPause_Gamepad : PanelUI<UIPause_Gamepad> 
{	
	/// <summary>
	/// The integer division 255/255 gives 1, so this is white (1,1,1).
	/// </summary>
	public Color SelectedColor = new Color(255/255, 255/255, 255/255);
	public Color UnselectedColor = new Color(0.411f, 0.654f, 1f);
	
	public GameObject[] ButtonColors;
	public GameObject[] ButtonSelectors;
	public GameObject[] Buttons;
	public GameObject Selector;
	
	private int selectedButton = -1;
	
	public void Resume ()
	{
		Log("Resuming the game");
		PanelData<DataStage>.i.TogglePause();
	}
	
	public void ShowOptions ()
	{
		Log("Showing options");
		PanelData<DataOptions>.i.LoadData(true, true);
		PanelData<DataGame>.i.StartCoroutine(UIOptions.Enable());
		PanelData<DataGame>.i.StartCoroutine(UIPause_Gamepad.Disable());
	}
	
	public void Exit ()
	{
		Log("Fleeing the stage");
		PanelData<DataStage>.i.hasFleed = true;
		PanelData<DataStage>.i.FinishStage(true);
	}
	
	/// <summary>
	/// Marks button 1 as unselected before selecting button 0, so only the first button is
	/// highlighted, whichever button was highlighted when the panel was last closed.
	/// </summary>
	public override void PostEnabledUI ()
	{
		selectedButton = 1;
		unselectButton();
		selectedButton = 0;
		selectButton();
		Focus();
	}
	
	public override void processPadControls ()
	{		
		if (pad.DPadUp.WasPressed)
		{
			decreaseButtonIndex();
		}
		if (pad.DPadDown.WasPressed)
		{
			increaseButtonIndex();
		}
		if (pad.Action2.WasPressed)
		{
			PanelData<DataStage>.i.TogglePause();
		}
		if (pad.Action1.WasPressed)
		{
			switch (selectedButton)
			{
				// Index 0 opens options and index 1 leaves the stage; any other index does
				// nothing.
				case 0:
					ShowOptions();
				break;
				case 1:
					Exit();
				break;
			}
		}
	}
	
	private void decreaseButtonIndex()
	{
		unselectButton();
		selectedButton--;
		if (selectedButton < 0) 
		{
			selectedButton = ButtonSelectors.Length-1;
		}

		selectButton();
	}
	
	private void increaseButtonIndex()
	{
		unselectButton();
		selectedButton++;
		if (selectedButton >= ButtonSelectors.Length) 
		{
			selectedButton = 0;
		}
		
		selectButton();
	}
	
	/// <summary>
	/// Public so the options panel can restore the highlight when it returns here. The selector is
	/// placed one unit nearer on z and 0.44 below the button.
	/// </summary>
	public void selectButton() 
	{
		ButtonColors[selectedButton].GetComponent<tk2dSlicedSprite>().color = SelectedColor;
		ButtonSelectors[selectedButton].SetActive(true);
		Vector3 selectorPosition = Buttons[selectedButton].transform.position;
		selectorPosition.z--; 
		selectorPosition.y -= 0.44f; 
		Selector.SetActive(true);
		Selector.transform.position = selectorPosition;
	}
	
	private void unselectButton() 
	{
		ButtonColors[selectedButton].GetComponent<tk2dSlicedSprite>().color = UnselectedColor;
		ButtonSelectors[selectedButton].SetActive(false);
	}
}
