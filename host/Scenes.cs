using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The game's two scenes as the host builds them: the loading scene, and "main" with every data
/// object, panel, pool and helper of the game, holding the references and values the code reads.
/// </summary>
public static partial class Scenes
{
	public const string Loading = "loading";
	public const string Main = "main";

	public static void Register()
	{
		EngineLoop.RegisterScene(Loading, BuildLoading);
		EngineLoop.RegisterScene(Main, BuildMain);
	}

	static void BuildLoading()
	{
		Add<DataGame>().IsLoadingScene = true;
		Add<UILoadingProgress>();
		FillAll();
	}

	/// <summary>
	/// Data objects first (their Start order is the creation order), then the panels and helpers of
	/// each part of the game (the other Scenes.*.cs files).
	/// </summary>
	static void BuildMain()
	{
		Add<DataSettings>();
		// Sets the pad up before the options load, so their first load knows the gamepad layout.
		Add<DataConfigureControls>();
		// Saved as portrait in the scene, so the first load of the setting applies the layout.
		Add<DataOptions>().Landscape = false;
		Add<DataGame>();
		BuildCamera();
		BuildMusic();
		BuildCache();
		BuildStage();
		Add<DataHangar>();
		Add<DataMap>();
		Add<DataRewards>();
		Add<DataDialog>();
		BuildCinematics();
		BuildPlayer();

		BuildMenus();
		BuildStagePanels();
		BuildHangarPanels();
		BuildOptionsPanels();
		BuildHelpers();
		FillAll();
	}

	static void BuildCamera()
	{
		DataCamera camera = Add<DataCamera>();
		Children<Transform>(camera, "PositionMarkers", Enum.GetValues(typeof(DataCamera.Positions)).Length);
	}
}
