using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The fight: the pools with their prefabs (effects, bullets, enemies, bosses, pickups), the
/// spawners and the player.
/// </summary>
public static partial class Scenes
{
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
		AddBossPrefabs(cache.Enemies);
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
		GameObject visual = Obj("Visual", prefab.transform);
		if (component == typeof(UIItem_TextEffect))
			visual.AddComponent<tk2dTextMesh>().text = name;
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
