using UnityEngine;
using System.Collections;

/// <summary>
/// Sends enemies into the stage from the pool DataCache.Enemies. DataCache starts and stops the
/// spawners with the stage. A spawner is active only when it has enemies for the current level;
/// while active it spawns one every Data.SpawnTime seconds of stage time, as long as the stage is
/// playing outside a boss fight and the enemies on screen are fewer than the warmup allows
/// (DataStage.EnemyWarmupCount, which grows from 0 to MaxEnemyCount over the stage's warmup).
/// Each enemy enters from above the top of the play area, at a random x.
/// </summary>
public class Spawner : MonoBehaviour
{
	public SpawnerData Data = new SpawnerData();

	public void StartSpawning()
	{
		StopAllCoroutines();
		int level = PanelData<DataStage>.i.CurrentLevel;
		Data.IsActive = Data.Enemies.Length > 0 && level >= Data.MinLevel && level <= Data.MaxLevel;
		if (Data.IsActive)
		{
			StartCoroutine(SpawnEnemies());
		}
	}

	public void StopSpawning()
	{
		Data.IsActive = false;
		StopAllCoroutines();
	}

	private IEnumerator SpawnEnemies()
	{
		float waitTime = Data.SpawnTime;
		while (Data.IsActive)
		{
			waitTime -= PanelData<DataStage>.i.ElapsedTime;
			if (waitTime <= 0f && canSpawn())
			{
				spawnEnemy();
				waitTime = Data.SpawnTime;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private bool canSpawn()
	{
		DataStage stage = PanelData<DataStage>.i;
		return stage.IsPlaying && !stage.IsInBoss && !stage.GameIsPaused && stage.CurrentEnemyCount < stage.EnemyWarmupCount;
	}

	private void spawnEnemy()
	{
		DataCache.EnemyType enemyType = Data.Enemies[Random.Range(0, Data.Enemies.Length)];
		SwarmItem item = PanelData<DataCache>.i.Enemies.ActivateItem((int)enemyType);
		Rect bounds = DataPlayer.i.GameBounds;
		item.Position = new Vector3(Random.Range(bounds.xMin, bounds.xMax), DataPlayer.i.TopBound, DataPlayer.i.GameDepthPlane);
		PanelData<DataStage>.i.Log(string.Format("Spawned enemy {0}", enemyType));
	}
}
