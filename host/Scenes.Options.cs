using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The options panel and the controller configuration panel.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The options panel in the layout of the run: with a pad attached the gamepad form (seven
	/// option items in a grid, each holding its slider or the two language labels; no drop-downs
	/// and no landscape toggle), else the touch form (sliders, drop-downs and the landscape toggle,
	/// with their in-game read-only twins).
	/// </summary>
	static void BuildOptionsPanels()
	{
		UIOptions options = Add<UIOptions>();
		if (InControl.InputManager.Devices.Count > 0)
			BuildGamepadOptions(options);
		else
			BuildTouchOptions(options);

		UIConfigureControls controls = Add<UIConfigureControls>();
		Children<GameObject>(controls, "ConfigItems", 18);
		Children<GameObject>(controls, "ActionItems", 4);
	}

	/// <summary>
	/// Sliders with a Down and an Up button (tap UIOptions/MusicBar/Up), drop-downs with one
	/// item a choice (tap UIOptions/DifficultyList/Item[3]), the landscape toggle and the in-game
	/// back button (tap UIOptions/BackButton).
	/// </summary>
	static void BuildTouchOptions(UIOptions options)
	{
		options.OptionItems = new GameObject[0];
		options.LanguageGamepad = new tk2dTextMesh[0];
		options.QualityBar = Slider(options.transform, "QualityBar", 1f / (options.QualityMax - options.QualityMin));
		options.ZoomBar = Slider(options.transform, "ZoomBar", 1f / (options.ZoomMax - options.ZoomMin));
		options.MusicBar = Slider(options.transform, "MusicBar", 0.1f);
		options.FxBar = Slider(options.transform, "FxBar", 0.1f);
		options.SensibilityBar = Slider(options.transform, "SensibilityBar", 0.5f / (options.SensibilityMax - options.SensibilityMin));
		options.DifficultyList = DropDown(options.transform, "DifficultyList", 4);
		options.LanguageList = DropDown(options.transform, "LanguageList", 2);
		options.DifficultyListInGame = DropDown(options.transform, "DifficultyListInGame", 0);
		options.LanguageListInGame = DropDown(options.transform, "LanguageListInGame", 0);
		options.LandcapeToggle = Add<tk2dUIToggleButton>("LandcapeToggle", options.transform);
		options.LandcapeToggleInGame = Add<tk2dUIToggleButton>("LandcapeToggleInGame", options.transform);
		options.ObjectsToHideInGame = new GameObject[] { options.DifficultyList.gameObject, options.LanguageList.gameObject, options.LandcapeToggle.gameObject };
		// In game the options return to the pause panel through DataStage's pause toggle.
		tk2dUIItem back = Button(options.transform, "BackButton");
		back.OnClick += Find("DataStage").GetComponent<DataStage>().TogglePause;
		options.ObjectsToShowInGame = new GameObject[] { options.DifficultyListInGame.gameObject, options.LanguageListInGame.gameObject, options.LandcapeToggleInGame.gameObject, back.gameObject };
	}

	/// <summary>
	/// Items in the order the pad code steps them: quality, zoom, sensitivity, difficulty,
	/// language, music, effects; GamepadDisplacement apart, as the grid scrolls by.
	/// </summary>
	static void BuildGamepadOptions(UIOptions options)
	{
		LeaveEmpty(options, "DifficultyList", "DifficultyListInGame", "LanguageList", "LanguageListInGame", "LandcapeToggle", "LandcapeToggleInGame");
		options.OptionItemGrid = Obj("OptionItemGrid", options.transform);
		GameObject[] items = Children<GameObject>(options, "OptionItems", 7);
		for (int i = 0; i < items.Length; i++)
		{
			items[i].transform.parent = options.OptionItemGrid.transform;
			items[i].transform.localPosition = new Vector3(0f, -i * options.GamepadDisplacement, 0f);
		}
		options.QualityBar = Add<tk2dUIScrollbar>("QualityBar", items[0].transform);
		options.ZoomBar = Add<tk2dUIScrollbar>("ZoomBar", items[1].transform);
		options.SensibilityBar = Add<tk2dUIScrollbar>("SensibilityBar", items[2].transform);
		options.DifficultyBar = Add<tk2dUIScrollbar>("DifficultyBar", items[3].transform);
		options.LanguageGamepad = new tk2dTextMesh[] {
			Add<tk2dTextMesh>("LanguageGamepad[0]", items[4].transform),
			Add<tk2dTextMesh>("LanguageGamepad[1]", items[4].transform) };
		options.MusicBar = Add<tk2dUIScrollbar>("MusicBar", items[5].transform);
		options.FxBar = Add<tk2dUIScrollbar>("FxBar", items[6].transform);
		options.ObjectsToHideInGame = new GameObject[0];
		options.ObjectsToShowInGame = new GameObject[0];
	}

	/// <summary>
	/// A slider whose Down and Up buttons move it by step, as long as the slider is enabled.
	/// </summary>
	static tk2dUIScrollbar Slider(Transform parent, string name, float step)
	{
		tk2dUIScrollbar bar = Add<tk2dUIScrollbar>(name, parent);
		Add<tk2dUIItem>("Down", bar.transform).OnClick += () => { if (bar.enabled) bar.Value -= step; };
		Add<tk2dUIItem>("Up", bar.transform).OnClick += () => { if (bar.enabled) bar.Value += step; };
		return bar;
	}

	/// <summary>
	/// A drop-down with items Item[i] whose tap picks entry i, while the drop-down is enabled.
	/// </summary>
	static tk2dUIDropDownMenu DropDown(Transform parent, string name, int count)
	{
		tk2dUIDropDownMenu list = Add<tk2dUIDropDownMenu>(name, parent);
		for (int i = 0; i < count; i++)
		{
			int index = i;
			Add<tk2dUIItem>("Item[" + i + "]", list.transform).OnClick += () => { if (list.enabled) list.Index = index; };
		}
		return list;
	}
}
