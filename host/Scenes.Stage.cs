using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The stage: its data, the stage select panels, the HUD, pause, tutorial and rewards.
/// </summary>
public static partial class Scenes
{
	static void BuildStage()
	{
		DataStage stage = Add<DataStage>();
		Children<GameObject>(stage, "BackgroundScenes", 5);
	}

	static void BuildCinematics()
	{
		AddCinematicsDummies(Add<DataCinematics>());
	}

	static void BuildStagePanels()
	{
		UICampaign campaign = Add<UICampaign>();
		Children<tk2dUIToggleControl>(campaign, "WorldToggles", 4);
		Children<tk2dSlicedSprite>(campaign, "WorldTogglesBorders", 4);
		Children<GameObject>(campaign, "WorldGrids", 4);
		Children<UIPositionBar>(campaign, "WorldPositions", 4);
		Add<UIExtra>();
		Add<UIPause>();
		UIPause_Gamepad pause = Add<UIPause_Gamepad>();
		Children<GameObject>(pause, "Buttons", 2);
		Children<GameObject>(pause, "ButtonColors", 2, typeof(tk2dSlicedSprite));
		Children<GameObject>(pause, "ButtonSelectors", 2);
		Add<UIStage>();
		Add<UITutorial>();
		Add<UIRewards>();
		Add<UIPvP>();
	}
}
