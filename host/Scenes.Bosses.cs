using System;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The bosses and asteroids: their prefabs in the Enemies pool (the slots DataCache.EnemyType
/// BOSS_* and Asteroid*), and the dummies and sequences of the cinematics (Boss4's entries and
/// exits, the finish move).
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Seconds each Boss4 entry and exit sequence, and the finish move, play.
	/// </summary>
	const float Boss4SequenceLength = 3f;
	const float FinishMoveLength = 2f;

	/// <summary>
	/// Grows the Enemies pool to one slot a DataCache.EnemyType. Each BOSS_* and Asteroid* slot
	/// without a prefab gets a plain one, then every boss prefab gets the parts its own class reads.
	/// </summary>
	static void AddBossPrefabs(SwarmItemManager enemies)
	{
		int count = Enum.GetValues(typeof(DataCache.EnemyType)).Length;
		SwarmItemManager.PrefabItem[] items = new SwarmItemManager.PrefabItem[count];
		Array.Copy(enemies.itemPrefabs, items, Math.Min(count, enemies.itemPrefabs.Length));
		for (int i = 0; i < count; i++)
		{
			DataCache.EnemyType type = (DataCache.EnemyType)i;
			if (!type.ToString().StartsWith("BOSS_") && !type.ToString().StartsWith("Asteroid"))
				continue;
			if (items[i] == null || items[i].prefab == null)
			{
				items[i] = new SwarmItemManager.PrefabItem();
				items[i].prefab = BossPrefab(type);
			}
			AddBossParts(items[i].prefab.GetComponent<EnemyManager>());
		}
		enemies.itemPrefabs = items;
	}

	/// <summary>
	/// A plain boss or asteroid prefab: the boss's manager with a laser, a body that takes hits
	/// (rigidbody and collider), a mesh and three boss AIs (one for Boss5), each with its gun; an
	/// asteroid's Meteor with its rock type.
	/// </summary>
	static GameObject BossPrefab(DataCache.EnemyType type)
	{
		string name = type.ToString();
		Type manager = name.StartsWith("Asteroid") ? typeof(Meteor) : typeof(EnemyManager).Assembly.GetType("EnemyManagerBoss" + name[5]);
		GameObject prefab = Obj("EnemiesPrefab" + (int)type);
		prefab.SetActive(false);
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<SphereCollider>().radius = manager == typeof(Meteor) ? AsteroidRadius(name) : 8f;
		Transform mesh = Obj("Mesh", prefab.transform).transform;
		Obj("Visual", mesh).AddComponent<MeshRenderer>();
		if (manager != typeof(Meteor))
			Fill(prefab.AddComponent<HelperLaser>(), 0);
		EnemyManager enemy = (EnemyManager)prefab.AddComponent(manager);
		enemy.EnemyType = type;
		enemy.myMesh = mesh;
		enemy.EliteComponents = new GameObject[0];

		Meteor meteor = enemy as Meteor;
		if (meteor != null)
		{
			enemy.AIs = new AIProxy[0];
			meteor.MeteorType = MeteorTypeOf(name);
		}
		else
		{
			enemy.AIs = new AIProxy[type == DataCache.EnemyType.BOSS_5 ? 1 : 3];
			for (int i = 0; i < enemy.AIs.Length; i++)
			{
				AIProxy ai = Obj("AIs[" + i + "]", prefab.transform).AddComponent<AIProxy>();
				ai.myOwner = enemy;
				ai.IsBoss = true;
				ai.EnemyTier = type == DataCache.EnemyType.BOSS_5 ? AIProxy.EnemyTierType.BOSS_5A : AIProxy.EnemyTierType.Boss_1;
				ai.GunPosition = Obj("GunPosition", ai.transform).transform;
				ai.GunPosition.localPosition = Vector3.down * 4f;
				enemy.AIs[i] = ai;
			}
		}
		Fill(enemy, 0);
		return prefab;
	}

	/// <summary>
	/// What each boss's own class reads: Boss2's shield (a blank child), Boss3's detached effects,
	/// Boss5's rings, globe sizes, materials and halo renderers, and the stats Boss5's first
	/// activation sets its hull on before reset gives it its own (EntityData is serialized, so each
	/// copy gets one).
	/// </summary>
	static void AddBossParts(EnemyManager enemy)
	{
		EnemyManagerBoss3 boss3 = enemy as EnemyManagerBoss3;
		if (boss3 != null)
			Children<GameObject>(boss3, "DetachedEffects", 2);
		EnemyManagerBoss5 boss5 = enemy as EnemyManagerBoss5;
		if (boss5 != null)
		{
			boss5.Data = new EntityData(boss5);
			Children<GameObject>(boss5, "Rings", 3);
			boss5.Sizes = new float[] { 1f, 1.25f, 1.5f, 1.75f };
			Children<MeshRenderer>(boss5, "RendererHalo", 2);
			boss5.MaterialMain = new Material[] { new Material(), new Material(), new Material(), new Material() };
			boss5.MaterialHalo = new Material[] { new Material(), new Material(), new Material(), new Material() };
		}
		Fill(enemy, 0);
	}

	static float AsteroidRadius(string name)
	{
		return name.StartsWith("AsteroidLarge") ? 6f : name.StartsWith("AsteroidMedium") ? 4f : 2f;
	}

	/// <summary>
	/// AsteroidLargeMoneyA is a BigMoneyA rock, AsteroidSmallBoostB a SmallBoostB one, and so on.
	/// </summary>
	static Meteor.MeteorTypeEnum MeteorTypeOf(string name)
	{
		string rock = name.Substring("Asteroid".Length).Replace("Large", "Big");
		return (Meteor.MeteorTypeEnum)Enum.Parse(typeof(Meteor.MeteorTypeEnum), rock);
	}

	/// <summary>
	/// The cinematics' sequences and dummies: Boss4's entry and exit sequences, the pipe it comes
	/// out of, its four places (4A, 4B, 4C, 4S) in the top half of the play area, and the finish
	/// move with the dummy the finished boss is put on, in the middle of the play area.
	/// </summary>
	static void AddCinematicsDummies(DataCinematics cinematics)
	{
		string[] sequences = { "Boss4AIN", "Boss4AOUT", "Boss4BIN", "Boss4BOUT", "Boss4CIN", "Boss4COUT", "Boss4SIN", "Boss4SOUT" };
		foreach (string field in sequences)
		{
			USSequencer sequence = Add<USSequencer>(field, cinematics.transform);
			sequence.Duration = Boss4SequenceLength;
			typeof(DataCinematics).GetField(field).SetValue(cinematics, sequence);
		}
		cinematics.PlayerFinishMove = Add<USSequencer>("PlayerFinishMove", cinematics.transform);
		cinematics.PlayerFinishMove.Duration = FinishMoveLength;
		cinematics.FinishDummy = Obj("FinishDummy", cinematics.transform).transform;
		cinematics.FinishDummy.position = new Vector3(0f, 20f, 0f);
		cinematics.Boss4Mesh = Obj("Boss4Mesh", cinematics.transform);
		cinematics.Boss4Mesh.SetActive(false);
		Transform[] places = Children<Transform>(cinematics, "Boss4PositionDummies", 4);
		float[] xs = { -15f, 15f, 0f, 0f };
		for (int i = 0; i < places.Length; i++)
			places[i].position = new Vector3(xs[i], 35f, 0f);
	}
}
