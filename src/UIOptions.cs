/*
 * Options screen that copies the saved settings from DataOptions into scrollbars, dropdowns and a
 * toggle, and writes any change the user makes back to DataOptions. Bars work on a 0..1 ratio, so
 * each setting is mapped through its Min/Max pair: GetRatio on load and GetValue on change. Two
 * layouts are handled. If DifficultyList is assigned, difficulty and language use dropdowns;
 * otherwise difficulty is a slider and the language is shown by highlighted gamepad labels.
 * Gamepad input moves a highlight over OptionItems, scrolls OptionItemGrid through a four-row
 * window, and nudges the highlighted item's bar.
 */
using UnityEngine;
using System.Collections;

public class UIOptions : PanelUI<UIOptions> 
{
	private const string KEY_LANGUAGE_CHANGED_TITLE = "LANGUAGE_CHANGED_TITLE"; 
	private const string KEY_LANGUAGE_CHANGED_MESSAGE = "LANGUAGE_CHANGED_MESSAGE"; 
	private const string KEY_LANGUAGE_CHANGED_FIRST = "LANGUAGE_CHANGED_FIRST"; 
	private const string KEY_LANGUAGE_CHANGED_SECOND = "LANGUAGE_CHANGED_SECOND"; 
	
	public float SensibilityMin = 1;
	public float SensibilityMax = 4;
	
	public float MusicVolumeMin = 0;
	public float MusicVolumeMax = 1;
	
	public float FxVolumeMin = 0;
	public float FxVolumeMax = 1;
	
	public int QualityMin = 0;
	public int QualityMax = 5;
	
	public int ZoomMin = 0;
	public int ZoomMax = 4;
	
	public GameObject[] OptionItems;
	public GameObject OptionItemGrid;
	public float GamepadDisplacement = 7.0f;
	public GameObject Selector;
	
	public tk2dTextMesh FpsLabel;
	public tk2dUIScrollbar QualityBar;
	public tk2dUIScrollbar ZoomBar;
	public tk2dUIScrollbar MusicBar;
	public tk2dUIScrollbar FxBar;
	public tk2dUIScrollbar SensibilityBar;
	
	public tk2dUIScrollbar DifficultyBar;
	
	public tk2dUIDropDownMenu DifficultyList;
	public tk2dUIDropDownMenu DifficultyListInGame;
	public tk2dUIDropDownMenu LanguageList;
	public tk2dUIDropDownMenu LanguageListInGame;
	
	public tk2dTextMesh[] LanguageGamepad;
	
	public tk2dUIToggleButton LandcapeToggle;	
	public tk2dUIToggleButton LandcapeToggleInGame;	
	
	public GameObject[] ObjectsToHideInGame;
	public GameObject[] ObjectsToShowInGame;

	
	private bool IsFirstRun = true;
	private float FpsInterval = 1.0f;
	private int FpsCount = 0;
	private float FpsCurrentTime = 0;
	
	private int selectedItem = -1;
	private int itemCursor = 0;
	private UIPositionBar positionBar;
	/// <summary>
	/// The bar is looked up among the children on first access and set up once for seven items,
	/// which matches the seven cases in changeOptionItem. If no child has one, the lookup is tried
	/// again on the next access.
	/// </summary>
	private UIPositionBar PositionBar
	{
		get{
			if (positionBar==null)
			{
				positionBar = gameObject.GetComponentInChildren<UIPositionBar>();
				if (positionBar!=null)
				{
					positionBar.Setup(7f);
				}
			}
			return positionBar;
		}
	}
	
	public override void PreEnabledUI ()
	{		
		Log("Updating UI");
		StartCoroutine(UpdateUIC());
	}
	
	/// <summary>
	/// Waits one frame at a time until DataOptions reports Ready, so the widgets are never filled
	/// from settings that haven't loaded. Lists and event links are built only while IsFirstRun is
	/// set. Values, the in-game lock and the visibility of in-game objects are refreshed on every
	/// enable.
	/// </summary>
	private IEnumerator UpdateUIC ()
	{
		while (!PanelData<DataOptions>.Ready)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (IsFirstRun)
		{
			Log("Is first run");
			
			LoadLists();
			LinkWidgets();
		}
		
		Log("Loading UI values");
		
		LoadValues();
		
		SetStatus(!PanelData<DataOptions>.i.IsInGame);
		
		showCorrectObjects();
	}
	
	/// <summary>
	/// Only on the first enable, so later openings keep the last highlighted item. selectedItem
	/// starts at -1, and unselectItem needs a valid index, so it is set to 0 here before anything
	/// is selected.
	/// </summary>
	public override void PostEnabledUI ()
	{
		if (IsFirstRun)
		{
			selectedItem = 0;
			itemCursor = 0;
			selectItem();
			IsFirstRun = false;
		}
	}
	
	
	private void showCorrectObjects()
	{
		if (ObjectsToHideInGame != null)
		{
			for (int i = 0; i < ObjectsToHideInGame.Length; i++) 
			{
				ObjectsToHideInGame[i].SetActive(!PanelData<DataOptions>.i.IsInGame);
			}
		}
		
		if (ObjectsToShowInGame != null)
		{
			for (int i = 0; i < ObjectsToShowInGame.Length; i++) 
			{
				ObjectsToShowInGame[i].SetActive(PanelData<DataOptions>.i.IsInGame);
			}
		}
	}
	
	private void LoadLists()
	{
		// This is true when the dropdown already held entries, that is, when the lists are being
		// rebuilt. In that case the saved indices are reapplied so the selected text matches the
		// newly localized names.
		bool ReloadListValues = false;
		
		if (DifficultyList != null)
		{
			ReloadListValues = DifficultyList.ItemList.Count > 0;
			Log("Loading Difficulty list");
			DifficultyList.ItemList.Clear();
			DifficultyList.ItemList.TrimExcess();
			// The order matters: DataOptions.Difficulty is used directly as the list index, so
			// easy through insane map to 0 through 3.
			DifficultyList.ItemList.AddRange(new string[] {Localization.instance.Get("OPTIONS_DIFFICULTY_EASY"), 
															Localization.instance.Get("OPTIONS_DIFFICULTY_NORMAL"), 
															Localization.instance.Get("OPTIONS_DIFFICULTY_HARD"), 
															Localization.instance.Get("OPTIONS_DIFFICULTY_INSANE")});
			
			Log("Loading Language list");
			LanguageList.ItemList.Clear();
			LanguageList.ItemList.TrimExcess();
			// Indices 0 and 1 here are the same values stored in DataOptions.Language.
			LanguageList.ItemList.AddRange(new string[] {Localization.instance.Get("OPTIONS_LANGUAGE_ENGLISH"), 
															Localization.instance.Get("OPTIONS_LANGUAGE_SPANISH")});
		
			if (ReloadListValues)
			{
				Log("Lists had data, fixed selected index");
				LoadListValues();
			}
		
			DifficultyList.UpdateList();
			LanguageList.UpdateList();
		}
		
		cleanTaggedToHideCache();
	}
	
	/// <summary>
	/// The dropdown handlers are linked only in the dropdown layout and the difficulty slider
	/// handler only in the other layout. The landscape toggle is linked only when it is assigned.
	/// </summary>
	private void LinkWidgets()
	{
		Log("Linking UI events");
		
		QualityBar.OnScroll += QualityChanged;
		ZoomBar.OnScroll += ZoomChanged;
		MusicBar.OnScroll += MusicChanged;
		FxBar.OnScroll += FxChanged;
		SensibilityBar.OnScroll += SensibilityChanged;
		
		if (DifficultyList != null)
		{
			DifficultyList.OnSelectedItemChange += DifficultyChanged;
			LanguageList.OnSelectedItemChange += LanguageChanged;
		}
		else
		{
			DifficultyBar.OnScroll += DifficultySliderChanged;
		}
		
		if (LandcapeToggle != null)
		{
			LandcapeToggle.OnToggle += LandscapeChanged;
		}
	}
	
	
	private void LoadValues()
	{
		Log("Settings widget values");
		
		// For example, Quality 2 in the range 0..5 puts the bar at 2/5 = 0.4, and Zoom 3 in 0..4
		// puts it at 0.75.
		QualityBar.Value = GetRatio(PanelData<DataOptions>.i.Quality, QualityMin, QualityMax);
		ZoomBar.Value = GetRatio(PanelData<DataOptions>.i.Zoom, ZoomMin, ZoomMax);
		MusicBar.Value = GetRatio(PanelData<DataOptions>.i.MusicVolume, MusicVolumeMin, MusicVolumeMax);
		FxBar.Value = GetRatio(PanelData<DataOptions>.i.FxVolume, FxVolumeMin, FxVolumeMax);
		SensibilityBar.Value = GetRatio(PanelData<DataOptions>.i.Sensibility, SensibilityMin, SensibilityMax);
		
		
		if (LandcapeToggle != null)
		{
			LandcapeToggle.IsOn = PanelData<DataOptions>.i.Landscape;
		}
		
		if (DifficultyList != null)
		{
			LoadListValues();
		}
		else
		{
			// Slider layout: difficulty 0..3 becomes a ratio, so 2 gives 0.667. Both language
			// labels are dimmed, then the one at the saved Language index is turned white, so
			// Language must be 0 or 1 here.
			DifficultyBar.Value = GetRatio(PanelData<DataOptions>.i.Difficulty,0,3);
			
			LanguageGamepad[0].color = Color.grey;
			LanguageGamepad[1].color = Color.gray;
			LanguageGamepad[PanelData<DataOptions>.i.Language].color = Color.white;
		}
	}
	
	/// <summary>
	/// Called with false when in game. That locks zoom, landscape and the difficulty dropdown,
	/// while the other bars stay usable.
	/// </summary>
	private void SetStatus (bool Enabled)
	{
		ZoomBar.enabled = Enabled;
		
		if (LandcapeToggle != null)
		{
			LandcapeToggle.enabled = Enabled;
		}
		
		if (DifficultyList != null)
		{
			DifficultyList.enabled = Enabled;
		}
	}
	
	/// <summary>
	/// Copies the chosen text into the in-game copies of both dropdowns, so DifficultyListInGame
	/// and LanguageListInGame must be assigned whenever DifficultyList is.
	/// </summary>
	private void LoadListValues ()
	{
		DifficultyList.Index = PanelData<DataOptions>.i.Difficulty;
		DifficultyList.SetSelectedItem();
		DifficultyListInGame.selectedTextMesh.text = DifficultyList.selectedTextMesh.text;
		
		LanguageList.Index = PanelData<DataOptions>.i.Language;
		LanguageList.SetSelectedItem();
		LanguageListInGame.selectedTextMesh.text = LanguageList.selectedTextMesh.text;
	}
	
	private float GetRatio (float Value, float Min, float Max)
	{
		return (Value - Min) / (Max - Min);
	}
	
	/// <summary>
	/// The 1f factor makes the division floating point; integer division would give 0 for every
	/// value below Max.
	/// </summary>
	private float GetRatio (int Value, int Min, int Max)
	{
		return (1f * Value - Min) / (Max - Min);
	}
	
	private float GetValue (float Ratio, float Min, float Max)
	{
		return (Max - Min) * Ratio + Min;
	}
	
	/// <summary>
	/// The cast truncates toward zero, so an integer setting only steps when the bar crosses a
	/// whole unit. For Quality 0..5, ratio 0.5 gives (int)2.5 = 2, and the value reaches 3 only at
	/// 0.6.
	/// </summary>
	private int GetValue (float Ratio, int Min, int Max)
	{
		return (int) ((Max - Min) * Ratio) + Min;
	}
	
	/// <summary>
	/// Each bar handler writes the new value and plays the option sound only when the mapped value
	/// differs from the stored one. For integer settings, that keeps dragging within one step
	/// silent.
	/// </summary>
	public void FxChanged (tk2dUIScrollbar scroll)
	{
		float Value = scroll.Value;
		
		if (GetValue(Value, FxVolumeMin, FxVolumeMax) != PanelData<DataOptions>.i.FxVolume)
		{
			Log("FxBar has changed to value: "+Value);
			PanelData<DataOptions>.i.SetFx(GetValue(Value, FxVolumeMin, FxVolumeMax));
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
		}
	}
	
	public void DifficultyChanged ()
	{
		int Value = DifficultyList.Index;
		
		if (Value != PanelData<DataOptions>.i.Difficulty)
		{
			Log("Difficulty has changed to item: "+DifficultyList.ItemList[Value]);
			PanelData<DataOptions>.i.SetDifficulty(Value);
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
		}
	}
	
	/// <summary>
	/// Uses the same fixed 0..3 range that LoadValues applies to the slider; for example, ratio 0.7
	/// gives (int)2.1 = 2.
	/// </summary>
	public void DifficultySliderChanged (tk2dUIScrollbar scroll)
	{
		float Value = scroll.Value;
		
		if (GetValue(Value, 0, 3) != PanelData<DataOptions>.i.Difficulty)
		{
			Log("Difficulty has changed to value: "+Value);
			PanelData<DataOptions>.i.SetDifficulty(GetValue(Value, 0, 3));
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
		}
	}
	
	public void QualityChanged (tk2dUIScrollbar scroll)
	{
		float Value = scroll.Value;
		
		if (GetValue(Value, QualityMin, QualityMax) != PanelData<DataOptions>.i.Quality)
		{
			Log("Quality has changed to value: "+Value);
			PanelData<DataOptions>.i.SetQuality(GetValue(Value, QualityMin, QualityMax));
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
		}
	}
	
	public void LanguageChanged ()
	{
		int Value = LanguageList.Index;
		
		if (Value != PanelData<DataOptions>.i.Language)
		{
			Log("Language has changed to item: "+LanguageList.ItemList[Value]);
			
			// Kept so the current language can be restored once the dialog texts have been
			// fetched.
			int oldLanguage = PanelData<DataSettings>.i.GetLanguage();
			
			int newLanguage = LanguageList.Index;
			// The question's strings are looked up while the new language is loaded, so the dialog
			// appears in the language being chosen. Loading oldLanguage afterwards puts the
			// current texts back. Nothing is saved here; the answer is handled in
			// LanguageChangedResponseC.
			PanelData<DataOptions>.i.LoadLanguage(newLanguage);		
			PanelData<DataDialog>.i.MakeQuestion
				( Localization.instance.Get(UIOptions.KEY_LANGUAGE_CHANGED_TITLE)
				, Localization.instance.Get(UIOptions.KEY_LANGUAGE_CHANGED_MESSAGE)
				, Localization.instance.Get(UIOptions.KEY_LANGUAGE_CHANGED_FIRST)
				, Localization.instance.Get(UIOptions.KEY_LANGUAGE_CHANGED_SECOND)
				, LanguageChangedResponse);
			
			PanelData<DataOptions>.i.LoadLanguage(oldLanguage);
						
			
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
		}
	}
	
	public void LanguageChangedResponse (DataDialog.DialogResponseType Response)
	{
		StartCoroutine(LanguageChangedResponseC(Response));
	}
	
	private IEnumerator LanguageChangedResponseC (DataDialog.DialogResponseType response)
	{
		// The Second answer saves the list's index, moves the camera to its exit position and
		// quits the game. Any other answer sets the list back to the language that DataSettings
		// reports.
		if (response == DataDialog.DialogResponseType.Second)
		{
			PanelData<DataOptions>.i.SetLanguage(LanguageList.Index);
			PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Exit);
			PanelData<DataGame>.i.QuitGame();
		}
		else
		{
			LanguageList.Index = PanelData<DataSettings>.i.GetLanguage();
		}
		yield break;
	}
	
	public void SensibilityChanged (tk2dUIScrollbar scroll)
	{
		float Value = scroll.Value;
		
		if (GetValue(Value, SensibilityMin, SensibilityMax) != PanelData<DataOptions>.i.Sensibility)
		{
			Log("Sensibility has changed to value: "+Value);
			PanelData<DataOptions>.i.SetSensibility(GetValue(Value, SensibilityMin, SensibilityMax));
			
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
		}
	}
	
	public void MusicChanged (tk2dUIScrollbar scroll)
	{
		float Value = scroll.Value;
		
		if (GetValue(Value, MusicVolumeMin, MusicVolumeMax) != PanelData<DataOptions>.i.MusicVolume)
		{
			Log("Music has changed to value: "+Value);
			PanelData<DataOptions>.i.SetMusic(GetValue(Value, MusicVolumeMin, MusicVolumeMax));
			
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
		}
	}
	
	/// <summary>
	/// Unlike the other handlers, this one plays the option sound even when the mapped zoom is
	/// unchanged. changeOptionItem calls this overload directly with the bar's new ratio.
	/// </summary>
	public void ZoomChanged (float value)
	{
		if (GetValue(value, ZoomMin, ZoomMax) != PanelData<DataOptions>.i.Zoom)
		{
			Log("Zoom has changed to value: "+value);
			PanelData<DataOptions>.i.SetZoom(GetValue(value, ZoomMin, ZoomMax));
		}
		
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
	}
	
	public void ZoomChanged (tk2dUIScrollbar scroll)
	{
		float Value = scroll.Value;
		
		ZoomChanged(Value);
	}
	
	public void LandscapeChanged (tk2dUIToggleButton button)
	{
		bool State = button.IsOn;
		
		if (PanelData<DataOptions>.i.Landscape != State)
		{
			Log("Landscape has changed to state: "+State);
			PanelData<DataOptions>.i.SetLandscapeMode(State);
		}
		
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.OptionChanged);
	}
	
	public void DebugChanged (bool State)
	{
		PanelData<DataGame>.i.Debug = State;
	}
	
	/// <summary>
	/// Counts frames, and once more than FpsInterval seconds have passed, shows frames per second
	/// and resets both counters. For example, 58 frames over a 1 s interval shows "58 fps". Time
	/// beyond the interval is discarded when FpsCurrentTime is reset.
	/// </summary>
	public override void Update ()
	{
		base.Update ();
		
		FpsCount++;
		FpsCurrentTime += Time.deltaTime;
		if (FpsCurrentTime > FpsInterval)
		{
			FpsLabel.text = Mathf.FloorToInt(FpsCount / FpsInterval)+" fps";
			FpsCurrentTime = 0f;
			FpsCount = 0;
		}
	}
	
	
	public override void processPadControls ()
	{
		if (pad.DPadUp.WasPressed) 
		{
			rewindItem();
		}
		if (pad.DPadDown.WasPressed)
		{
			advanceItem();
		}
		if (pad.Action2.WasPressed)
		{
			dismissOptions();
		}
		if (pad.DPadRight.WasPressed)
		{
			increaseOptionItem();
		}
		if (pad.DPadLeft.WasPressed)
		{
			decreaseOptionItem();
		}
	}
	
	/// <summary>
	/// selectedItem wraps over all OptionItems, while itemCursor tracks the row inside the visible
	/// four-row window (0..3). Moving above row 0 scrolls the grid instead of moving the cursor.
	/// </summary>
	private void rewindItem()
	{	
		unselectItem();
		
		selectedItem--;
		if (selectedItem < 0) 
		{
			selectedItem = OptionItems.Length-1;
		}
		
		
		itemCursor--;
		if (itemCursor < 0) 
		{
			itemCursor = 0;	
			scrollUp();
		}
		
		
		
		selectItem();
	}
	
	private void advanceItem()
	{
		unselectItem();
		
		selectedItem++;
		if (selectedItem >= OptionItems.Length) 
		{
			selectedItem = 0;
		}
		
		itemCursor++;
		if (itemCursor > 3) 
		{
			itemCursor = 3;
			scrollDown();
		}
		
		selectItem();
	}
	
	/// <summary>
	/// Reached only when the cursor is clamped at row 3. If the selection has just wrapped to item
	/// 0, the grid jumps back three rows and the cursor returns to row 0; otherwise the grid shifts
	/// one row. With GamepadDisplacement 7 the jump is 21 units, which is the full travel for seven
	/// items seen four at a time.
	/// </summary>
	private void scrollDown()
	{
		
		if (itemCursor == 3 && selectedItem == 0)
		{
			MoveTo(OptionItemGrid, OptionItemGrid.transform.position + (Vector3.down*GamepadDisplacement*3));
			itemCursor = 0;	
		}
		else 
		{
			MoveTo(OptionItemGrid, OptionItemGrid.transform.position + (Vector3.up*GamepadDisplacement));
		}
	}
	
	/// <summary>
	/// The mirror of scrollDown. Wrapping from item 0 to item 6 moves the grid three rows to show
	/// the last four items and puts the cursor on row 3. The literal 6 ties this to exactly seven
	/// items.
	/// </summary>
	private void scrollUp()
	{
		if (itemCursor == 0 && selectedItem == 6)
		{
			MoveTo(OptionItemGrid, OptionItemGrid.transform.position + (Vector3.up*GamepadDisplacement*3));
			itemCursor = 3;	
		}
		else
		{
			MoveTo(OptionItemGrid, OptionItemGrid.transform.position + (Vector3.down*GamepadDisplacement));
		}
	}
	
	private void MoveTo (GameObject target, Vector3 newPosition)
	{
		iTweenExtensions.MoveTo(target, newPosition, 0.15f, 0f);
	}
	
	/// <summary>
	/// Hands focus back to the panel that opened options. In game, the gamepad pause panel is
	/// re-enabled and its current button highlighted again; otherwise the gamepad main menu is
	/// focused.
	/// </summary>
	private void dismissOptions()
	{
		StartCoroutine(UIOptions.Disable());
		if (PanelData<DataOptions>.i.IsInGame) 
		{	
			StartCoroutine(UIPause_Gamepad.Enable());
			PanelUI<UIPause_Gamepad>.UI.Focus();
			PanelUI<UIPause_Gamepad>.UI.selectButton();
		}
		else 
		{
			PanelUI<UIMenu_Gamepad>.UI.Focus();
		}
	}
	
	private void selectItem()
	{
		// The check guards only the upper bound; the callers keep selectedItem from going
		// negative. The selector's x is pinned at 11.5, so it stays in one column and follows only
		// the item's height.
		if (OptionItems.Length > selectedItem) 
		{
			iTweenExtensions.ScaleTo(OptionItems[selectedItem], Vector3.one * 1.1f, 0.1f, 0f);
			Selector.SetActive(true);
			Vector3 selectorPosition = OptionItems[selectedItem].transform.position;
			selectorPosition.x = 11.5f; 
			Selector.transform.position = selectorPosition;
			
			PositionBar.UpdatePosition(selectedItem);
		}
	}
	
	/// <summary>
	/// Does no bounds check, so selectedItem must already be a valid index.
	/// </summary>
	private void unselectItem()
	{
		iTweenExtensions.ScaleTo(OptionItems[selectedItem], Vector3.one, 0.1f, 0f);
	}
	
	private void increaseOptionItem()
	{
		changeOptionItem(true);
	}

	private void decreaseOptionItem()
	{
		changeOptionItem(false);
	}
	

	/// <summary>
	/// Step sizes are bar ratios: 0.2 is one unit of a five-unit range such as 0..5, 0.25 is one
	/// unit of the 0..4 zoom range, and 0.05 is a twentieth of a bar. Zoom and difficulty are
	/// skipped in game. Difficulty sets its bar from the stored difficulty plus or minus one, so 1
	/// going up gives 2/3. The language item ignores the direction and opens the change dialog.
	/// </summary>
	private void changeOptionItem(bool inc)
	{
		switch (selectedItem) 
		{
			case 0:
				changeScrollOption((inc ? 1 : -1) * 0.2f, selectedItem);
				break;
			case 1: // Zoom
				// Zoom cannot be changed in game, which matches SetStatus disabling the bar.
				if(!PanelData<DataOptions>.i.IsInGame) {
					float zoom = changeScrollOption((inc ? 1 : -1) * 0.25f, selectedItem);
					ZoomChanged(zoom);
				}
				break;
			case 2:
				changeScrollOption((inc ? 1 : -1) * 0.05f, selectedItem);
				break;
			case 3: // Difficulty
				if(!PanelData<DataOptions>.i.IsInGame) {
					DifficultyBar.Value = GetRatio(PanelData<DataOptions>.i.Difficulty + (inc ? 1 : -1), 0, 3);
				}
				break;
			case 4: // Language
				LanguageChangeRequest();
				break;
			case 5:
				changeScrollOption((inc ? 1 : -1) * 0.05f, selectedItem);
				break;
			case 6:
				changeScrollOption((inc ? 1 : -1) * 0.05f, selectedItem);
				break;
		}
	}
	
	/// <summary>
	/// Nudges the ratio of the item's bar and returns the new ratio. Returns 0 when the item has no
	/// bar.
	/// </summary>
	private float changeScrollOption (float delta, int index) {
		tk2dUIScrollbar scrollbar = OptionItems[index].GetComponentInChildren<tk2dUIScrollbar>();
		if (scrollbar != null)
		{						
			scrollbar.Value += delta;
			
		 }
		else
		{
			return 0f;
		}
		
		return scrollbar.Value;
	}

	/// <summary>
	/// Asks the same question as LanguageChanged, but in the current language, because no other
	/// language is loaded first.
	/// </summary>
	public void LanguageChangeRequest()
	{
		
		PanelData<DataDialog>.i.MakeQuestion
			( Localization.instance.Get(KEY_LANGUAGE_CHANGED_TITLE)
			, Localization.instance.Get(KEY_LANGUAGE_CHANGED_MESSAGE)
			, Localization.instance.Get(KEY_LANGUAGE_CHANGED_FIRST)
			, Localization.instance.Get(KEY_LANGUAGE_CHANGED_SECOND)
			, LanguageChangeResponse);
	}
	
	public void LanguageChangeResponse (DataDialog.DialogResponseType Response)
	{
		StartCoroutine(LanguageChangeResponseC(Response));
	}
	
	private IEnumerator LanguageChangeResponseC (DataDialog.DialogResponseType response)
	{
		// The First answer flips the language (0 becomes 1, anything else becomes 0), saves it,
		// closes options and quits. Any other answer returns focus to this panel.
		if (response == DataDialog.DialogResponseType.First)
		{
			PanelData<DataOptions>.i.SetLanguage(PanelData<DataOptions>.i.Language == 0 ? 1 : 0);
			StartCoroutine(UIOptions.Disable());
			PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.Exit);
			PanelData<DataGame>.i.QuitGame();
		}
		else
		{
			Focus();
		}
		yield break;
	}
}
