using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The game's two scenes as the host builds them: the loading scene, and "main" with every data
/// object, panel, pool and helper of the game, holding the references and values the code reads.
/// </summary>
public static class Scenes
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

	static void BuildMain()
	{
		Add<DataSettings>();
		// Saved as portrait in the scene, so the first load of the setting applies the layout.
		Add<DataOptions>().Landscape = false;
		Add<DataGame>();
		Add<DataConfigureControls>();
		BuildCamera();
		BuildMusic();
		BuildCache();
		DataStage stage = Add<DataStage>();
		Children<GameObject>(stage, "BackgroundScenes", 5);
		Add<DataHangar>();
		Add<DataMap>();
		Add<DataRewards>();
		Add<DataDialog>();
		Add<DataCinematics>();
		BuildPlayer();

		Add<UITitle>();
		Add<UIMenu_Top>();
		Add<UIMenu_Bottom>();
		UIMenu_Gamepad gamepadMenu = Add<UIMenu_Gamepad>();
		Children<GameObject>(gamepadMenu, "Buttons", 6);
		Children<GameObject>(gamepadMenu, "ButtonColors", 6, typeof(tk2dSlicedSprite));
		Children<GameObject>(gamepadMenu, "ButtonSelectors", 6);
		UIConfigureControls controls = Add<UIConfigureControls>();
		Children<GameObject>(controls, "ConfigItems", 18);
		Children<GameObject>(controls, "ActionItems", 4);
		UICampaign campaign = Add<UICampaign>();
		Children<tk2dUIToggleControl>(campaign, "WorldToggles", 4);
		Children<tk2dSlicedSprite>(campaign, "WorldTogglesBorders", 4);
		Children<GameObject>(campaign, "WorldGrids", 4);
		Children<UIPositionBar>(campaign, "WorldPositions", 4);
		Add<UIExtra>();
		UIHangar hangar = Add<UIHangar>();
		Children<UIItem_HangarStat>(hangar, "StatItems", 5);
		Add<UISkills>();
		UIOptions options = Add<UIOptions>();
		Children<GameObject>(options, "OptionItems", 7);
		Children<tk2dTextMesh>(options, "LanguageGamepad", 2);
		Children<GameObject>(options, "ObjectsToHideInGame", 1);
		Children<GameObject>(options, "ObjectsToShowInGame", 1);
		Add<UICredits>();
		Add<UIDialog>();
		Add<UIPause>();
		UIPause_Gamepad pause = Add<UIPause_Gamepad>();
		Children<GameObject>(pause, "Buttons", 2);
		Children<GameObject>(pause, "ButtonColors", 2, typeof(tk2dSlicedSprite));
		Children<GameObject>(pause, "ButtonSelectors", 2);
		Add<UIStage>();
		Add<UITutorial>();
		Add<UIRewards>();
		Add<UIPvP>();
		FillAll();
	}

	static void BuildCamera()
	{
		DataCamera camera = Add<DataCamera>();
		Children<Transform>(camera, "PositionMarkers", Enum.GetValues(typeof(DataCamera.Positions)).Length);
	}

	/// <summary>
	/// A blank clip of a few seconds for each music and effect track.
	/// </summary>
	static void BuildMusic()
	{
		DataMusic music = Add<DataMusic>();
		music.MusicTracks = Clips(typeof(DataMusic.MusicTrackFiles), 30);
		music.FxTracks = Clips(typeof(DataMusic.FXTrackFiles), 1);
		music.StageList = new[] { DataMusic.MusicTrackFiles.Stage2, DataMusic.MusicTrackFiles.Stage3, DataMusic.MusicTrackFiles.Stage4, DataMusic.MusicTrackFiles.Stage5 };
		music.BossList = new[] { DataMusic.MusicTrackFiles.Boss1, DataMusic.MusicTrackFiles.Boss2, DataMusic.MusicTrackFiles.Boss3, DataMusic.MusicTrackFiles.Boss4, DataMusic.MusicTrackFiles.Boss5, DataMusic.MusicTrackFiles.Boss6 };
	}

	static AudioClip[] Clips(Type tracks, float length)
	{
		int count = 0;
		foreach (int value in Enum.GetValues(tracks))
			count = Math.Max(count, value + 1);
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = AudioClip.CreateBlank(Enum.IsDefined(tracks, i) ? Enum.GetName(tracks, i) : "Track" + i, length);
		return clips;
	}

	/// <summary>
	/// The pools, with one prefab for each index the code activates, of the component that index
	/// is cast to.
	/// </summary>
	static void BuildCache()
	{
		DataCache cache = Add<DataCache>();
		cache.Effects = Pool(cache, "Effects", (int)DataCache.ComplexUIEffects.dragon_bossChangedState + 1, EffectPrefab);
		cache.PlayerBullets = Pool(cache, "PlayerBullets", 0, null);
		cache.EnemyBullets = Pool(cache, "EnemyBullets", 0, null);
		cache.Enemies = Pool(cache, "Enemies", 0, null);
		cache.Bonus = Pool(cache, "Bonus", 0, null);
		cache.Spawners = new Spawner[0];
	}

	static Type EffectPrefab(int index)
	{
		if (index >= (int)DataCache.ComplexUIEffects.vzzzzhhh_startsDefenseMode)
			return typeof(UIItem_TextEffect);
		if (index >= (int)DataCache.EffectNames.LargeExplosion)
			return typeof(EffectLoop);
		switch ((DataCache.EffectType)index)
		{
		case DataCache.EffectType.Explosion_Enemy:
		case DataCache.EffectType.Explosion_Enemy_Elite:
		case DataCache.EffectType.BulletImpact:
		case DataCache.EffectType.BulletImpactCritical:
		case DataCache.EffectType.BulletPlayerImpact:
		case DataCache.EffectType.BulletPlayerShieldImpact:
			return typeof(EffectSprite);
		case DataCache.EffectType.Explosion_Enemy_Boss:
		case DataCache.EffectType.Explosion_Player:
		case DataCache.EffectType.TookCoin:
		case DataCache.EffectType.TookCoinElite:
		case DataCache.EffectType.TookCoinBoss:
		case DataCache.EffectType.TookBoost:
		case DataCache.EffectType.PlayerShieldAtractorEnd:
		case DataCache.EffectType.EnemyTeleportStart:
		case DataCache.EffectType.EnemyTeleportEnd:
		case DataCache.EffectType.Explosion:
		case DataCache.EffectType.EnemyBigExplosion:
		case DataCache.EffectType.EnemyMediumExplosion:
		case DataCache.EffectType.EnemySmallExplosion:
			return typeof(EffectOneShoot);
		}
		string name = ((DataCache.EffectType)index).ToString();
		return name.StartsWith("Text") || name.StartsWith("Warning") ? typeof(UIItem_TextEffect) : typeof(EffectLoop);
	}

	static SwarmItemManager Pool(DataCache cache, string name, int count, Func<int, Type> prefabType)
	{
		SwarmItemManager pool = Add<SwarmItemManager>(name, cache.transform);
		pool.itemPrefabs = new SwarmItemManager.PrefabItem[count];
		for (int i = 0; i < count; i++)
		{
			pool.itemPrefabs[i] = new SwarmItemManager.PrefabItem();
			pool.itemPrefabs[i].prefab = Prefab(name + "Prefab" + i, prefabType(i));
		}
		return pool;
	}

	/// <summary>
	/// An inactive template object holding the component, with a blank visual child.
	/// </summary>
	static GameObject Prefab(string name, Type component)
	{
		GameObject prefab = Obj(name);
		prefab.SetActive(false);
		Obj("Visual", prefab.transform);
		Component c = prefab.AddComponent(component);
		Fill(c, 0);
		return prefab;
	}

	/// <summary>
	/// A collision grid: four points around its centre, radius units away.
	/// </summary>
	static Transform Grid(string name, Transform parent, float radius)
	{
		Transform grid = Obj(name, parent).transform;
		Vector3[] offsets = { Vector3.up, Vector3.down, -Vector3.right, Vector3.right };
		for (int i = 0; i < offsets.Length; i++)
			Obj(name + "Point" + i, grid).transform.localPosition = offsets[i] * radius;
		return grid;
	}

	static void BuildPlayer()
	{
		DataPlayer player = Add<DataPlayer>();
		player.CollisionManager = player.gameObject.AddComponent<RaycastCollisionManager>();
		RayCollisionManagerData collisions = player.CollisionManager.Data;
		collisions.ShowDebugMessages = false;
		collisions.CollisionGrids = new[] { Grid("HullGrid", player.transform, 1f), Grid("ShieldGrid", player.transform, 2f) };
		collisions.DisabledGridNames = new List<string>();
		collisions.Receivers = new RaycastCollisionReceiver[] { player };
		player.SpecialSkill = Add<HelperLaser>("SpecialSkill", player.transform);
	}
}
