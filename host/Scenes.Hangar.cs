using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The hangar and the skills panel.
/// </summary>
public static partial class Scenes
{
	static void BuildHangarPanels()
	{
		UIHangar hangar = Add<UIHangar>();
		Children<UIItem_HangarStat>(hangar, "StatItems", 5);
		Add<UISkills>();
	}
}
