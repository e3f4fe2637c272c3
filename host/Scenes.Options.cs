using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The options panel and the controller configuration panel.
/// </summary>
public static partial class Scenes
{
	static void BuildOptionsPanels()
	{
		UIOptions options = Add<UIOptions>();
		Children<GameObject>(options, "OptionItems", 7);
		Children<tk2dTextMesh>(options, "LanguageGamepad", 2);
		Children<GameObject>(options, "ObjectsToHideInGame", 1);
		Children<GameObject>(options, "ObjectsToShowInGame", 1);
		Add<UIPositionBar>(options.transform);
		UIConfigureControls controls = Add<UIConfigureControls>();
		Children<GameObject>(controls, "ConfigItems", 18);
		Children<GameObject>(controls, "ActionItems", 4);
	}
}
