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
		UIItem_HangarStat[] stats = Children<UIItem_HangarStat>(hangar, "StatItems", 5);
		hangar.AmmoStat = stats[0]; hangar.CriticalStat = stats[1]; hangar.ShieldStat = stats[2]; hangar.SpecialStat = stats[3]; hangar.WeaponStat = stats[4];
		Add<UIPositionBar>(hangar.transform);
		Add<UISkills>();
	}
}
