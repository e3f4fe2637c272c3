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
		cache.PlayerBullets = Pool(cache, "PlayerBullets", Enum.GetValues(typeof(DataCache.PlayerBulletType)).Length, PlayerBulletPrefab);
		cache.EnemyBullets = Pool(cache, "EnemyBullets", Enum.GetValues(typeof(DataCache.EnemyBulletType)).Length, EnemyBulletPrefab);
		cache.Enemies = Pool(cache, "Enemies", Enum.GetValues(typeof(DataCache.EnemyType)).Length, EnemyPrefab);
		AddBossPrefabs(cache.Enemies);
		cache.Bonus = Pool(cache, "Bonus", (int)DataCache.BonusType.vzzzzhhh_SmallMoney + 1, BonusPrefab);
		cache.Spawners = BuildSpawners(cache);
	}

	// Layers: enemies (the player's shots and special hit them), enemy bullets and pickups (the
	// player's grids find them) and the player (enemy lasers hit it).
	const int EnemyLayer = 8, EnemyBulletLayer = 9, PlayerLayer = 10;

	/// <summary>
	/// One spawner a tier of enemies (its A, B and C kinds), each on a band of stage levels that
	/// moves up ten levels over the tiers: tier 1 on levels 1-10, tier 8 on 36-45.
	/// </summary>
	static Spawner[] BuildSpawners(DataCache cache)
	{
		Spawner[] spawners = new Spawner[8];
		for (int t = 0; t < spawners.Length; t++)
		{
			spawners[t] = Add<Spawner>("Spawners[" + t + "]", cache.transform);
			spawners[t].Data.Enemies = new[] { (DataCache.EnemyType)(t * 3), (DataCache.EnemyType)(t * 3 + 1), (DataCache.EnemyType)(t * 3 + 2) };
			spawners[t].Data.MinLevel = 1 + t * 5;
			spawners[t].Data.MaxLevel = 10 + t * 5;
			spawners[t].Data.SpawnTime = 2f;
		}
		return spawners;
	}

	static GameObject PlayerBulletPrefab(int index)
	{
		switch ((DataCache.PlayerBulletType)index)
		{
		case DataCache.PlayerBulletType.StraightNormal:
		case DataCache.PlayerBulletType.StraightCritical:
			GameObject prefab = Prefab("PlayerBulletsPrefab" + index, typeof(PlayerStraightBullet));
			prefab.GetComponent<PlayerStraightBullet>().IsCritical = index == (int)DataCache.PlayerBulletType.StraightCritical;
			prefab.GetComponent<PlayerStraightBullet>().TargetLayer = 1 << EnemyLayer;
			return prefab;
		default:
			// Homing, multishot and curved critical shots fly the special's homing curve.
			return Prefab("PlayerBulletsPrefab" + index, typeof(PlayerHomingBullet));
		}
	}

	/// <summary>
	/// Curved types are curve bullets (the attacks cast them so); the rest fly straight.
	/// </summary>
	static GameObject EnemyBulletPrefab(int index)
	{
		bool curved = ((DataCache.EnemyBulletType)index).ToString().Contains("Curved");
		GameObject prefab = Prefab("EnemyBulletsPrefab" + index, curved ? typeof(EnemyCurveBullet) : typeof(EnemyStraightBullet));
		prefab.layer = EnemyBulletLayer;
		prefab.AddComponent<SphereCollider>().radius = 0.5f;
		prefab.GetComponent<EnemyStraightBullet>().EnemyItem = curved ? EnemyProyectileType.CurvedBullet : EnemyProyectileType.StraightBullet;
		return prefab;
	}

	static readonly EnemyProyectileType[] BonusItems =
	{
		EnemyProyectileType.Coin, EnemyProyectileType.EliteCoin, EnemyProyectileType.BossCoin,
		EnemyProyectileType.CriticalChanceBonus, EnemyProyectileType.HullRecoveryBonus, EnemyProyectileType.EnergyChargeBonus,
		EnemyProyectileType.CooldownBonus, EnemyProyectileType.WeaponLevelBonus, EnemyProyectileType.FullPowerup,
		// The asteroids' drops: big boost, big, medium and small money.
		EnemyProyectileType.FullPowerup, EnemyProyectileType.BossCoin, EnemyProyectileType.EliteCoin, EnemyProyectileType.Coin
	};

	/// <summary>
	/// Pickups: what each BonusType gives, with a mesh (the bonus visibility switch reads it).
	/// </summary>
	static GameObject BonusPrefab(int index)
	{
		GameObject prefab = Prefab("BonusPrefab" + index, typeof(EnemyBonus));
		prefab.layer = EnemyBulletLayer;
		prefab.AddComponent<SphereCollider>().radius = 1.5f;
		Obj("Mesh", prefab.transform).AddComponent<MeshRenderer>();
		prefab.GetComponent<EnemyBonus>().EnemyItem = BonusItems[index];
		return prefab;
	}

	/// <summary>
	/// The tier of each elite kind's AIs, near its band's: tiers 3, 4 and 7 hold LaserFan in their
	/// special list, tiers 5 and 6 a synced attack, tier 8 both.
	/// </summary>
	static readonly AIProxy.EnemyTierType[] EliteTiers =
	{
		AIProxy.EnemyTierType.BodyGuard, AIProxy.EnemyTierType.Cannon, AIProxy.EnemyTierType.CollectorElite, AIProxy.EnemyTierType.RankedSoldier,
		AIProxy.EnemyTierType.SyncedSoldier, AIProxy.EnemyTierType.SyncedSoldierElite, AIProxy.EnemyTierType.Captain, AIProxy.EnemyTierType.SyncedCommander
	};

	/// <summary>
	/// An enemy: its manager (a boss's own class, or Meteor for asteroids) with a body collider, a
	/// mesh that turns to aim, and its AIs under the mesh, each with a gun pointing along the mesh's
	/// facing. Tiers 1-8 take attack rows from the start of the tier list on; C kinds are elite: two
	/// AIs on their EliteTiers row, the first elite (rolling the special list; the stage's elite cap
	/// clears it), the second joining its synced attacks.
	/// </summary>
	static GameObject EnemyPrefab(int index)
	{
		DataCache.EnemyType type = (DataCache.EnemyType)index;
		string name = type.ToString();
		bool asteroid = name.StartsWith("Asteroid"), boss = name.StartsWith("BOSS_"), elite = !boss && name.EndsWith("C");
		Type component = asteroid ? typeof(Meteor) : boss ? typeof(EnemyManager).Assembly.GetType("EnemyManagerBoss" + name[5]) : typeof(EnemyManager);
		GameObject prefab = Obj("EnemiesPrefab" + index);
		prefab.SetActive(false);
		prefab.layer = EnemyLayer;
		prefab.AddComponent<SphereCollider>().radius = boss ? 8f : 3f;
		if (asteroid)
			prefab.AddComponent<Rigidbody>();
		else
			prefab.AddComponent<HelperLaser>().Layer = 1 << PlayerLayer;
		EnemyManager enemy = (EnemyManager)prefab.AddComponent(component);
		enemy.EnemyType = type;
		enemy.EliteComponents = new GameObject[0];
		enemy.myMesh = Obj("Mesh", prefab.transform).transform;
		if (asteroid)
			((Meteor)enemy).MeteorType = (Meteor.MeteorTypeEnum)Enum.Parse(typeof(Meteor.MeteorTypeEnum), name.Substring(8).Replace("Large", "Big"));
		enemy.AIs = new AIProxy[asteroid ? 0 : boss ? 4 : elite ? 2 : 1];
		for (int i = 0; i < enemy.AIs.Length; i++)
		{
			AIProxy ai = Obj("AIs[" + i + "]", enemy.myMesh).AddComponent<AIProxy>();
			enemy.AIs[i] = ai;
			ai.myOwner = enemy;
			ai.IsBoss = boss;
			ai.IsElite = elite && i == 0;
			ai.EnemyTier = boss ? (type == DataCache.EnemyType.BOSS_5 ? AIProxy.EnemyTierType.BOSS_5A : AIProxy.EnemyTierType.Boss_1) : elite ? EliteTiers[index / 3] : (AIProxy.EnemyTierType)(index * 2);
			ai.GunPosition = Obj("GunPosition", ai.transform).transform;
			ai.GunPosition.localPosition = Vector3.down * 2f;
			ai.GunPosition.localRotation = Quaternion.Euler(0f, 0f, 180f);
			ai.transform.localPosition = Vector3.right * (i - (enemy.AIs.Length - 1) / 2f) * 4f;
		}
		Fill(enemy, 0);
		return prefab;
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
		return Pool(cache, name, count, i => Prefab(name + "Prefab" + i, prefabType(i)));
	}

	static SwarmItemManager Pool(DataCache cache, string name, int count, Func<int, GameObject> prefab)
	{
		SwarmItemManager pool = Add<SwarmItemManager>(name, cache.transform);
		pool.itemPrefabs = new SwarmItemManager.PrefabItem[count];
		for (int i = 0; i < count; i++)
		{
			pool.itemPrefabs[i] = new SwarmItemManager.PrefabItem();
			pool.itemPrefabs[i].prefab = prefab(i);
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
		// The sprite animations play for half a second.
		if (c is EffectSprite)
			((EffectSprite)c).Duration = 0.5f;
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

	/// <summary>
	/// The player on the game plane, 100 units in front of the camera, low in the play area: its
	/// gun and side helpers, a body enemy lasers hit, the hull grid and the shield grids (the
	/// shields off until the special raises them), and the special on the enemy layer.
	/// </summary>
	static void BuildPlayer()
	{
		DataPlayer player = Add<DataPlayer>();
		player.gameObject.layer = PlayerLayer;
		player.gameObject.AddComponent<SphereCollider>().radius = 1f;
		player.GunPosition = Obj("GunPosition", player.transform).transform;
		player.GunPosition.localPosition = Vector3.up * 2f;
		player.myLeftHelper = Obj("myLeftHelper", player.transform).transform;
		player.myLeftHelper.localPosition = -Vector3.right * 2f;
		player.myRightHelper = Obj("myRightHelper", player.transform).transform;
		player.myRightHelper.localPosition = Vector3.right * 2f;
		player.CollisionManager = player.gameObject.AddComponent<RaycastCollisionManager>();
		RayCollisionManagerData collisions = player.CollisionManager.Data;
		collisions.ShowDebugMessages = false;
		collisions.ShowRayLines = false;
		collisions.ShowGridLines = false;
		collisions.CheckForCollisions = true;
		collisions.TimeBeteewnSameObjectHit = 0.1f;
		collisions.TargetLayer = (1 << EnemyLayer) | (1 << EnemyBulletLayer);
		collisions.CollisionGrids = new[] { Grid("HULL", player.transform, 1.5f), Grid("SHIELD", player.transform, 4f), Grid("SHIELD_BIG", player.transform, 8f) };
		collisions.DisabledGridNames = new List<string> { "SHIELD", "SHIELD_BIG" };
		collisions.Receivers = new RaycastCollisionReceiver[] { player };
		player.SpecialSkill = Add<HelperLaser>("SpecialSkill", player.transform);
		player.SpecialSkill.Layer = 1 << EnemyLayer;
		player.SpecialSkill.GridManager = player.CollisionManager;
		// Placed once its parts are on: a new child keeps its world position, as in Unity.
		player.transform.position = PlayerStart;

		// The stage puts the player back (and brings bosses in) on the same game plane.
		DataStage stage = SceneBuilder.Find("DataStage").GetComponent<DataStage>();
		stage.PlayerStartPosition.transform.position = PlayerStart;
		stage.PlayerRespawnPosition.transform.position = new Vector3(0f, -60f, PlayerStart.z);
		stage.BossSpawnPoint.position = new Vector3(0f, 80f, PlayerStart.z);
	}

	static readonly Vector3 PlayerStart = new Vector3(0f, -30f, 100f);
}
