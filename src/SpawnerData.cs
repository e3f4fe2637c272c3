using System;

/// <summary>
/// What a Spawner sends and when: one of Enemies at random every SpawnTime seconds of stage time,
/// on stage levels MinLevel to MaxLevel. IsActive is true while it spawns.
/// </summary>
[Serializable]
public class SpawnerData
{
	public DataCache.EnemyType[] Enemies = new DataCache.EnemyType[0];
	public int MinLevel = 1;
	public int MaxLevel = int.MaxValue;
	public float SpawnTime = 2f;
	public bool IsActive;
}
