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
		// Five upgrade rows, top to bottom; each row buys the primary stat of its pair.
		UIHangar hangar = Add<UIHangar>();
		UIItem_HangarStat[] rows = Children<UIItem_HangarStat>(hangar, "StatItems", 5);
		Stats.StatType[] primaries = { Stats.StatType.AmmoDamage, Stats.StatType.CriticalChance,
			Stats.StatType.ShieldResistance, Stats.StatType.SpecialCharge, Stats.StatType.WeaponModel };
		for (int i = 0; i < rows.Length; i++)
			rows[i].StatType = primaries[i];
		hangar.AmmoStat = rows[0];
		hangar.CriticalStat = rows[1];
		hangar.ShieldStat = rows[2];
		hangar.SpecialStat = rows[3];
		hangar.WeaponStat = rows[4];

		// A tab a skill class group (Laser, MultiShoot, Shield, Misc), then one tile a skill, in the
		// order of SkillType; the tile's toggle is clicked by its inner item.
		UISkills skills = Add<UISkills>();
		Children<tk2dUIToggleControl>(skills, "GroupToggles", 4);
		UIItem_Skill[] tiles = Children<UIItem_Skill>(skills, "SkillItems", Enum.GetValues(typeof(SkillData.SkillType)).Length);
		for (int i = 0; i < tiles.Length; i++)
		{
			tiles[i].SkillType = (SkillData.SkillType)i;
			tiles[i].Title = string.Empty;
			tiles[i].SelfUI = Add<tk2dUIToggleControl>("SelfUI", tiles[i].transform);
			tiles[i].InnerUI = Add<tk2dUIItem>("InnerUI", tiles[i].SelfUI.transform);
			tiles[i].InnerUI.gameObject.AddComponent<BoxCollider>();
			tiles[i].SelfUI.uiItem = tiles[i].InnerUI;
		}
		// The base skills of a class, and the safe shield levels, switch each other off once the
		// tile switched on has handled its change.
		LinkAtStart.Add(skills, () =>
		{
			ToggleGroup(tiles[0].SelfUI, tiles[1].SelfUI, tiles[2].SelfUI);
			ToggleGroup(tiles[6].SelfUI, tiles[7].SelfUI, tiles[8].SelfUI, tiles[9].SelfUI);
			ToggleGroup(tiles[14].SelfUI, tiles[15].SelfUI, tiles[16].SelfUI);
		});
	}
}
