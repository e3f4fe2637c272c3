using System;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The bosses: the parts of their prefabs in the Enemies pool that their own classes read, and
/// the dummies and sequences of the cinematics (Boss4's entries and exits, the finish move).
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Seconds each Boss4 entry and exit sequence, and the finish move, play.
	/// </summary>
	const float Boss4SequenceLength = 3f;
	const float FinishMoveLength = 2f;

	/// <summary>
	/// Gives each boss prefab of the Enemies pool (its BOSS_* slots) the parts its own class reads.
	/// </summary>
	static void AddBossPrefabs(SwarmItemManager enemies)
	{
		foreach (SwarmItemManager.PrefabItem item in enemies.itemPrefabs)
		{
			EnemyManager enemy = item.prefab.GetComponent<EnemyManager>();
			if (enemy.EnemyType.ToString().StartsWith("BOSS_"))
				AddBossParts(enemy);
		}
	}

	/// <summary>
	/// What each boss's own class reads: a body the finish move puts to sleep, Boss2's shield (a
	/// blank child), Boss3's detached effects, Boss5's rings, globe sizes, materials and halo
	/// renderers, and the stats Boss5's first activation sets its hull on before reset gives it its
	/// own (EntityData is serialized, so each copy gets one).
	/// </summary>
	static void AddBossParts(EnemyManager enemy)
	{
		enemy.gameObject.AddComponent<Rigidbody>();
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
		cinematics.FinishDummy.position = new Vector3(0f, 20f, PlayerStart.z);
		cinematics.Boss4Mesh = Obj("Boss4Mesh", cinematics.transform);
		cinematics.Boss4Mesh.SetActive(false);
		Transform[] places = Children<Transform>(cinematics, "Boss4PositionDummies", 4);
		float[] xs = { -15f, 15f, 0f, 0f };
		for (int i = 0; i < places.Length; i++)
			places[i].position = new Vector3(xs[i], 35f, PlayerStart.z);
	}
}
