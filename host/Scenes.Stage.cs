/*
 * Builds the stage's data object with its spawn markers, the cinematics data, and the stage
 * panels: the campaign select with four worlds of ten tiles, the extra stages list, touch and pad
 * pause, the HUD, tutorial, rewards and PvP. Buttons are wired to their panel's methods here, in
 * place of the inspector, and toggle groups keep one selection per group. StageItem and
 * CampaignStageItem fill the stage tiles, and Button gives each clickable its collider.
 */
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
		// Placed on the game plane with the player (Scenes.Fight.cs).
		stage.PlayerStartPosition = Obj("PlayerStartPosition", stage.transform);
		stage.PlayerRespawnPosition = Obj("PlayerRespawnPosition", stage.transform);
		stage.BossSpawnPoint = Obj("BossSpawnPoint", stage.transform).transform;
	}

	static void BuildCinematics()
	{
		AddCinematicsDummies(Add<DataCinematics>());
	}

	static void BuildStagePanels()
	{
		UICampaign campaign = Add<UICampaign>();
		// Opening one world tab turns the other three off.
		ToggleGroup(Children<tk2dUIToggleControl>(campaign, "WorldToggles", 4));
		Children<tk2dSlicedSprite>(campaign, "WorldTogglesBorders", 4);
		GameObject[] grids = Children<GameObject>(campaign, "WorldGrids", 4);
		UIPositionBar[] positions = Children<UIPositionBar>(campaign, "WorldPositions", 4);
		for (int w = 0; w < grids.Length; w++)
		{
			// The position bar of each world is set to nine items.
			positions[w].itemCount = 9;
			PositionPoints(positions[w]);
			for (int s = 0; s < 10; s++)
				CampaignStageItem(grids[w].transform, w, s);
			// GetComponentsInChildren gathers the toggle of every tile in this world, so picking a
			// stage deselects the others of the same world only.
			ToggleGroup(grids[w].GetComponentsInChildren<tk2dUIToggleControl>());
		}

		UIExtra extra = Add<UIExtra>();
		extra.StageList = Add<tk2dUIScrollableArea>("StageList", extra.transform);
		// Stages 0..5 of world 4 are the boss battles, stage 6 the survival.
		extra.ExtraStages = new UIItem_Stage[7];
		for (int i = 0; i < extra.ExtraStages.Length; i++)
		{
			UIItem_Stage item = StageItem<UIItem_Stage>(extra.StageList.transform, "Stage" + i, i);
			// Tiles 0 to 5 take boss index 0 to 5 and the boss battle type; tile 6 takes Survival.
			item.GameType = i < 6 ? DataStage.GameType.BossBattle : DataStage.GameType.Survival;
			item.BossIndex = i;
			// The tiles are spaced 8.5 units apart, so tile 6 sits at y = -51.
			item.transform.localPosition = new Vector3(0f, -8.5f * i, 0f);
			extra.ExtraStages[i] = item;
		}
		// Pad navigation walks the same seven tiles in the same order.
		extra.StagesForPadNavigation = extra.ExtraStages;
		ToggleGroup(extra.StageList.GetComponentsInChildren<tk2dUIToggleControl>());

		UIPause pause = Add<UIPause>();
		Button(pause.transform, "ResumeButton").OnClick += pause.Resume;
		Button(pause.transform, "OptionsButton").OnClick += pause.ShowOptions;
		Button(pause.transform, "ExitButton").OnClick += pause.Exit;
		UIPause_Gamepad padPause = Add<UIPause_Gamepad>();
		Children<GameObject>(padPause, "Buttons", 2);
		Children<GameObject>(padPause, "ButtonColors", 2, typeof(tk2dSlicedSprite));
		Children<GameObject>(padPause, "ButtonSelectors", 2);

		UIStage hud = Add<UIStage>();
		hud.BossBar = Add<tk2dUIProgressBar>("BossBar", hud.transform);
		// The boss bar starts hidden.
		hud.BossBar.gameObject.SetActive(false);
		// One icon for each SkillType value, so adding a skill type adds an icon.
		Children<GameObject>(hud, "SkillIcons", Enum.GetValues(typeof(SkillData.SkillType)).Length);
		tk2dUIItem pauseButton = Button(hud.transform, "PauseButton");
		pauseButton.OnClick += hud.Pause;
		hud.PauseButton = pauseButton.gameObject;

		Add<UITutorial>();

		UIRewards rewards = Add<UIRewards>();
		Children<UIItem_Rewards>(rewards, "RewardItems", 7);
		Button(rewards.transform, "PlayAgainButton").OnClick += rewards.PlayAgain;
		tk2dUIItem next = Button(rewards.transform, "PlayNextButton");
		next.OnClick += rewards.PlayNext;
		rewards.PlayNextButton = next.gameObject;
		Button(rewards.transform, "MenuButton").OnClick += rewards.BackToMenu;

		Add<UIPvP>();
	}

	/// <summary>
	/// A button: a tk2d item with its collider, whose OnClick the caller wires as the inspector did.
	/// </summary>
	static tk2dUIItem Button(Transform parent, string name)
	{
		GameObject go = Obj(name, parent);
		// The BoxCollider is what tk2d UI hit tests find, so the item can take clicks.
		go.AddComponent<BoxCollider>();
		return go.AddComponent<tk2dUIItem>();
	}

	/// <summary>
	/// A stage tile: its toggle on its own object, clicked through the inner item (which setStatus
	/// locks), and its play button.
	/// </summary>
	static T StageItem<T>(Transform parent, string name, int stageIndex) where T : UIItem_Stage
	{
		T item = Add<T>(name, parent);
		item.SelfUI = item.gameObject.AddComponent<tk2dUIToggleControl>();
		item.Title = name;
		item.StageIndex = stageIndex;
		item.EnabledColor = Color.white;
		item.DisabledColor = Color.gray;
		Fill(item, 0);
		// The toggle is linked to InnerUI only after Fill, so it gets the value Fill left there.
		item.SelfUI.uiItem = item.InnerUI;
		return item;
	}

	static void CampaignStageItem(Transform grid, int world, int stage)
	{
		UIItem_CampaignStage item = StageItem<UIItem_CampaignStage>(grid, "Stage" + stage, stage);
		item.GameType = DataStage.GameType.Campaign;
		item.WorldIndex = world;
		// This replaces the title StageItem took from the object name: world 1, stage 2 reads
		// "Stage 2-3".
		item.Title = "Stage " + (world + 1) + "-" + (stage + 1);
		item.transform.localPosition = new Vector3(0f, -8f * stage, 0f);
		Children<tk2dSprite>(item, "StarSprites", 3);
		Children<tk2dSprite>(item, "EnemySprites", 5);
		// Two stages share each enemy sprite: stage 9 gives 9 / 2 = 4, the last of the five
		// EnemySprites.
		item.EnemyIndex = stage / 2;
		// Boss stages: the third, sixth, ninth and tenth of a world.
		item.BossName = stage == 2 || stage == 5 || stage == 8 || stage == 9 ? "Boss" + (world + 1) : string.Empty;
		item.StarPending = Color.gray;
		item.StarAquired = new Color(1f, 0.8f, 0f);
	}
}
