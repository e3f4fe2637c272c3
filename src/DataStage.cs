/*
 * Runs one play session of a shooter stage. SetStageConfig, PlayAgain or PlayNext choose a game
 * type, world and stage, then start the EnterStage coroutine. That coroutine applies speed and
 * difficulty, moves the camera, resets counters and starts spawning, shooting and the stage timer.
 * Update counts the timer down in scaled game time. When it runs out, Update spawns a boss, moves
 * Survival or BossBattle on to a new level, or calls FinishStage. FinishStage hands off to
 * WaitAndClear and DismissStageToRewards, which wait for the field to empty and then bring back
 * the menu and rewards panel. Pause and UnPause set gameSpeed to zero and restore it, which
 * freezes every wait built on ElapsedTime.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DataStage : PanelData<DataStage>
{
	#region Const
	/// <summary>
	/// A stage's base duration is drawn between this value and BASE_STAGE_MAXLENGTH in
	/// StartStageTime, before any per-mode adjustment.
	/// </summary>
	private const float BASE_STAGE_MINLENGTH 					= 65.0f;
	private const float BASE_STAGE_MAXLENGTH 					= 100.0f;
	private const float BASE_STAGE_BOSSLENGTH_RATIO 			= 0.75f;
	/// <summary>
	/// Star and scroll values below are handed to DataCamera lerps; the PLAY, OVERLOAD and MENU
	/// groups back the normal, special and cinematic or menu background modes.
	/// </summary>
	private const float BASE_STAR_SPEED 						= 25.0f;
	private const float BASE_STAR_OVERLOAD_SPEED 				= 50.0f;
	private const float BASE_STAR_PLAY_LENGTH 					= 0.0f;
	private const float BASE_STAR_OVERLOAD_LENGTH 				= 0.5f;
	private const float BASE_STAR_MENU_LENGTH 					= 1.5f;
	private const float BASE_BACKGROUND_PLAY_SPEED 				= 0.033f;
	private const float BASE_BACKGROUND_OVERLOAD_SPEED 			= 0.1f;
	private const float BASE_BACKGROUND_MENU_SPEED 				= 0.0f;
	/// <summary>
	/// Upper limit for StageCombo; the setter clamps every assignment to this value.
	/// </summary>
	private const int   MAX_COMBO 								= 300;
	private const int 	MAX_SCORE 								= 999999999;
	public const  float BASE_GAMEBOUND_LEFT_TOLERANCE 			= 25.0f;
	public const  float BASE_GAMEBOUND_RIGHT_TOLERANCE 			= 25.0f;
	public const  float BASE_GAMEBOUND_TOP_TOLERANCE  			= 15.0f;
	public const  float BASE_GAMEBOUND_BOTTOM_TOLERANCE 		= 35.0f;
	#endregion
	
	/// <summary>
	/// Campaign levels on which regular bosses spawn. Update maps each of these levels to a
	/// specific boss type, and LevelHasBoss reports them as 1.
	/// </summary>
	private List<int>  BossLevels 						= new List<int>()
	{
		3, 6, 9, 	// W1 Normal
		13, 16, 19, // W2 Normal
		23, 26, 29, // W3 Normal
		33, 36, 39	// W4 Normal
	};
	
	/// <summary>
	/// Levels that end a world; LevelHasBoss reports them as 2.
	/// </summary>
	private List<int> BigBossLevels = new List<int>()
	{
		10, 20, 30, 40	// Big Bosses
	};
	
	/// <summary>
	/// LevelHasBoss returns 3 for this level. Update's campaign switch has no case for it, so the
	/// default branch there calls FinishStage instead of spawning a boss.
	/// </summary>
	private int FinalBossBattleLevel = 41;
	public enum DifficultyMode
	{
		Easy,
		Normal,
		Hard,
		Insane
	}
	
	public enum GameType
	{
		None,
		Campaign,
		BossBattle,
		Survival,
		Custom
	}

	/// <summary>
	/// Duration in seconds of one Survival level. StartStageTime uses it as the whole stage length,
	/// replacing the random length.
	/// </summary>
	public float  		SurvivalChangeTime = 45.0f;
	
	public Transform 	BackgroundSceneRoot;
	public GameObject[] BackgroundScenes;
	/// <summary>
	/// When true, EnterStage starts the asteroid coroutine without the one-in-three roll.
	/// </summary>
	public bool 		forceAsteroids;
	/// <summary>
	/// When true, Update pins the Survival boss roll to 0.09, which selects BOSS_4S.
	/// </summary>
	public bool 		forceSurvivalBoss;
	public bool 		hasFleed;
	public bool 		hasDied;
	
	public DifficultyMode  		Difficulty = DifficultyMode.Normal;
	public EnemyManager    		CurrentBoss;
	public GameType    			CurrentGameType;
	/// <summary>
	/// Queue of bosses for BossBattle mode, filled by SetStageConfig. Update spawns the entry at
	/// index BeatenBosses each time the short boss-battle timer expires.
	/// </summary>
	public List<DataCache.EnemyType> PendingBosses = new List<DataCache.EnemyType>();
	public int         			BeatenBosses;
	/// <summary>
	/// StageLength as set by StartStageTime, kept so that Update can show the remaining time as a
	/// fraction of the full length.
	/// </summary>
	public float       			StageMaxLength;
	public float       			StageLength;
	public float       			gameSpeed 		= 1.0f;
	public float       			baseGameSpeed 	= 1.0f;
	public float       			effectSpeed     = 1.0f;
	public bool        			StageIsClear;
	public bool        			IsPlaying;
	public bool        			IsFleeing;
	public bool        			IsInBoss;
	public int         			MaxElite 			= 3;
	public int         			CurrentElite;
	/// <summary>
	/// Overwritten by applyDifficulty on every EnterStage, so this initial value only matters
	/// before the first stage.
	/// </summary>
	public float 				MaxEnemyCount		= 15f;
	public float       			CurrentEnemyCount;
	public int 					SpawnedEnemyCount;
	public int 					KilledEnemyCount;
	public int					AvaliableCoin;
	public int 					MaxCoin;
	/// <summary>
	/// CurrentEnemyWarmup rises in game time until it reaches this value; EnemyWarmupCount scales
	/// MaxEnemyCount by the ratio between the two.
	/// </summary>
	public float 				MaxEnemyWarmup 		= 30f;
	public float 				CurrentEnemyWarmup;

    EnemyManager nearestEnemy;
    int currentWorld;
    int currentStage;
    int stageScore;
    int stageCombo;
    /// <summary>
    /// Index of the background prefab currently shown. It starts at -1 so that the first
    /// addBackgroundScene call never matches it and always builds a scene.
    /// </summary>
    int currentBackgroundScene = -1;

    public GameObject PlayerStartPosition;
    public GameObject PlayerRespawnPosition;
    public Transform BossSpawnPoint;

	public List<Transform> EnemyList = new List<Transform>();
	public List<EnemyStraightBullet> EnemyBullets = new List<EnemyStraightBullet>();
	public List<PlayerStraightBullet> PlayerBullets = new List<PlayerStraightBullet>();

	private bool hasSpawnedCampaignBoss;
	private DataCache.EnemyType asteroidType;

	/// <summary>
	/// Scratch fields for GetNearEnemy, kept on the instance and overwritten on every call.
	/// </summary>
	Transform closestEnemy;
	float minNearDistance;
	float nearSqrDistance;

	Transform loadedBackgroundScene;

    /// <summary>
    /// Flattens world and stage into a 1-based level number, ten stages per world. Example: world
    /// 2, stage 3 gives (2-1)*10+3 = 13.
    /// </summary>
    public int CurrentLevel
    {
        get
        {
            return ((CurrentWorld - 1) * 10) + CurrentStage;
        }
    }

    public int CurrentWorld
    {
        get 
        { 
            return currentWorld;
        }
        internal set
        {
            currentWorld = value;
        }
    }
    
    public int CurrentStage
    {
        get
        { 
            return currentStage;
        }
        // Values above 10 carry into the world and recurse. Example: setting 23 adds one world and
        // sets 13, which adds another world and stores 3. Update's CurrentStage += 2 relies on
        // this to roll stage 9 over to stage 1 of the next world.
        internal set
        {
            if (value > 10)
            {
                CurrentWorld += 1;
                CurrentStage = value - 10;
            }
            else
            {
                currentStage = value;
            }
        }
    }
    
    public int StageScore
    {
        get 
        { 
            return stageScore;
        }
        internal set
        {
            stageScore = value;
        }
    }
    
    public int StageCombo
    {
        get 
        { 
            return stageCombo;
        }
        // The clamp applies to every write, so callers can add without checking the limit.
        internal set
        {
            stageCombo = Mathf.Min(value, MAX_COMBO);
        }
    }

	/// <summary>
	/// Number of enemies the warmup currently allows. Example: warmup 15 of 30 with MaxEnemyCount 9
	/// gives 15/30*9 = 4.5.
	/// </summary>
	public float EnemyWarmupCount
	{
		get
		{
			return CurrentEnemyWarmup / MaxEnemyWarmup * MaxEnemyCount;
		}
	}

	/// <summary>
	/// Picks uniformly from EnemyList; the integer Random.Range excludes the upper bound, so the
	/// index stays in range. Returns null on an empty list.
	/// </summary>
	public EnemyManager GetRandomEnemy()
	{
		if(EnemyList.Count == 0) return null;
		return EnemyList[UnityEngine.Random.Range(0, EnemyList.Count)].gameObject.GetComponent<EnemyManager>();
		} 
	




		
		/// <summary>
		/// Makes up to eleven picks (the first plus ten retries) to find an enemy inside the visual
		/// GameBounds. If none is found, the last pick is still returned, provided it is inside the
		/// player's Left/Right/Top/Bottom bounds. Returns null otherwise or when there are no
		/// enemies.
		/// </summary>
		public EnemyManager GetRandomEnemyInsideGameArea()
		{
			EnemyManager newE = GetRandomEnemy();
				int runs = 10;
				while(newE != null && OutOfVisualBounds(newE.transform.position) && runs > 0)
				{
					newE = GetRandomEnemy();
					runs--;
				}
				if(newE == null || OutOfBounds(newE.transform.position))
				{
					return null;
			} else 
			{
	return newE;			
			}
}
	/// <summary>
	/// Returns the enemy with the smallest squared distance to currentPosition. Only enemies whose
	/// squared distance is at or below DistanceForEnergyDrain are eligible, so the hangar value is
	/// compared directly against squared distances. Returns null if no enemy is in range.
	/// </summary>
	public Transform GetNearEnemy(Vector3 currentPosition)	
	{
		if(EnemyList.Count == 0) return null;
			
			// Buscamos en la lista de enemigos buscando al mas cercano
			closestEnemy = null;
			minNearDistance = DataHangar.i.DistanceForEnergyDrain;
	for (int i=0; i < EnemyList.Count; i++) {
		nearSqrDistance = (EnemyList[i].position - currentPosition).sqrMagnitude;
		if (nearSqrDistance <= minNearDistance) {
			minNearDistance = nearSqrDistance;
			closestEnemy = EnemyList[i];
		}
	}
			// Devolvemos el mas cercano siempre que sea dentro del rango de energia o nulo 
			return closestEnemy;
	}


	
	/// <summary>
	/// Tests against the player's movement bounds from DataPlayer. OutOfVisualBounds below tests
	/// against the GameBounds rectangle instead.
	/// </summary>
	public bool OutOfBounds(Vector3 position)
	{
			if(position.x > DataPlayer.i.RightBound||position.x < DataPlayer.i.LeftBound||position.y > DataPlayer.i.TopBound||position.y < DataPlayer.i.BottomBound)
			{
			return true;
			} else {
			return false;
			}
}
	
	public bool OutOfVisualBounds(Vector3 position)
	{
		if(position.x > DataPlayer.i.GameBounds.xMax||position.x < DataPlayer.i.GameBounds.xMin||position.y > DataPlayer.i.GameBounds.yMax||position.y < DataPlayer.i.GameBounds.yMin)
		{
			return true;
		} else {
			return false;
		}
	}
	



		
	/// <summary>
	/// Restarts with the current world and stage. Campaign picks the background from the level, and
	/// other modes pick one at random. A dead player is respawned before the stage is re-entered.
	/// </summary>
	public void PlayAgain()
	{
			if(CurrentGameType == GameType.Campaign)
			{
				setBackgroundScene(CurrentLevel-1);
			} else {
				setRandomBackgroundScene();
			}
		
		Log("Playing stage again");
		if(PanelData<DataPlayer>.i.Data.IsDead)
		{
			Respawn(true);
		}
		if(DataGame.Orientation != DataGame.OrientationType.Gamepad)
		{
			StartCoroutine(PanelUI<UIMenu_Top>.Disable(true));
			StartCoroutine(PanelUI<UIMenu_Bottom>.Disable(true));
		}


		if(CurrentGameType == GameType.Survival)
		{

			// Survival does not repeat the previous stage; it recomputes its starting world and
			// stage from the hangar stats each time.
			int[] w_s = PanelData<DataHangar>.i.GetWorldAndStageFromLevel(PanelData<DataHangar>.i.GetStageLevelFromHangarStats(false));

			StartCoroutine(EnterStage(w_s[0], w_s[1]));
		} else {
			StartCoroutine(EnterStage(CurrentWorld, CurrentStage));
		}
		
	}
	
	/// <summary>
	/// Advances the stage through the CurrentStage setter, which already carries any value above 10
	/// into the next world, then re-enters through PlayAgain.
	/// </summary>
	public void PlayNext()
	{
		Log("Playing next stage");
		
		CurrentStage++;
		if(CurrentStage > 10) 
		{
			CurrentWorld++;
			CurrentStage -= 10;
		}
		
		PlayAgain();
	}
	

	
	/// <summary>
	/// World and Stage arrive zero-based and are turned into 1-based values only on the Campaign
	/// path. None and Custom are stored as Campaign, but the branch below still tests the original
	/// argument, so they also take the World+1, Stage+1 path.
	/// </summary>
	public void SetStageConfig(GameType GameType, int World, int Stage)
	{
		PanelData<DataStage>.i.CurrentGameType = GameType;
		switch(GameType)
		{      
		case GameType.Campaign:
		{
			break;
		}
			
		case GameType.BossBattle:
		{
			// The queue is cleared first so that a new boss battle never inherits bosses from a
			// previous one.
			ResetPendingBosses();
			switch(Stage)
			{ 
			case 0:
				PendingBosses.Add(DataCache.EnemyType.BOSS_1S); break;
			case 1:
				PendingBosses.Add(DataCache.EnemyType.BOSS_2S); break;
			case 2:
				PendingBosses.Add(DataCache.EnemyType.BOSS_3S); break;
			case 3:
				PendingBosses.Add(DataCache.EnemyType.BOSS_4S); break;
			case 4:
				PendingBosses.Add(DataCache.EnemyType.BOSS_5); break;
			case 5:
				// Stage 5 queues all five special bosses ten times over, 50 entries in total, in a
				// fixed order.
				for(int i=0;i<10;i++)
				{
					PendingBosses.Add(DataCache.EnemyType.BOSS_1S);
					PendingBosses.Add(DataCache.EnemyType.BOSS_2S);
					PendingBosses.Add(DataCache.EnemyType.BOSS_3S);
					PendingBosses.Add(DataCache.EnemyType.BOSS_4S);
					PendingBosses.Add(DataCache.EnemyType.BOSS_5);
				}
				break;
			}
			break;
		}
			
		case GameType.Survival:
		{
			break;
		}
			
		case GameType.None:
		case GameType.Custom:
		{
			PanelData<DataStage>.i.CurrentGameType = GameType.Campaign;
			break;
		}
		}
		
		int[] World_Stage;
		// Survival and BossBattle ignore the World and Stage arguments and start from a level
		// derived from the hangar stats.
		if(GameType == GameType.Survival || GameType == GameType.BossBattle)
		{
			World_Stage = PanelData<DataHangar>.i.GetWorldAndStageFromLevel(PanelData<DataHangar>.i.GetStageLevelFromHangarStats(false));
		} else {
			World_Stage = new int[] {World + 1, Stage + 1};
		}
		StartCoroutine(PanelData<DataStage>.i.EnterStage(World_Stage[0], World_Stage[1]));
	}
	public void ResetPendingBosses()
	{
		Log("Cleaning pending boss list");
		PendingBosses.Clear();
		// Also drops the spare capacity, which matters after the 50-entry queue built for stage 5.
		PendingBosses.TrimExcess();
	}
	
	/// <summary>
	/// Shared setup for every boss fight. It starts boss music, widens the camera and sets
	/// IsInBoss, which stops Update's stage timer. It then halts regular spawning and shows a full
	/// boss bar.
	/// </summary>
	private void PrepareStageForBoss()
	{
		Log("Preparing stage for boss");
		StartCoroutine(PanelData<DataMusic>.i.CrossfadeTrackC(PanelData<DataMusic>.i.GetMusicForBoss(CurrentWorld, CurrentStage), 0.5f, true, false));
		PanelData<DataCamera>.i.LerpCameraFovToBossMode(1f);
		IsInBoss = true;
		PanelData<DataCache>.i.StopSpawning();
		PanelUI<UIStage>.UI.SwitchToBossBar();
		PanelUI<UIStage>.UI.SetBoss(1f);
		PanelUI<UIStage>.UI.SetBossLabel();
	}
	
	/// <summary>
	/// Return codes: 1 for any non-campaign mode or a regular boss level, 2 for a world-ending boss
	/// level, 3 for the final boss level and 0 for no boss. Update treats any positive value as a
	/// reason to spawn the campaign boss.
	/// </summary>
	public int LevelHasBoss(){return LevelHasBoss(PanelData<DataStage>.i.CurrentLevel);}
	public int LevelHasBoss(int level)
	{
		if(CurrentGameType != GameType.Campaign) return 1;
			
			if(BossLevels.Contains(CurrentLevel)) return 1;
			if(BigBossLevels.Contains(CurrentLevel)) return 2;
			if(CurrentLevel == FinalBossBattleLevel) return 3;
			
			return 0;
	}
	
	
	/// <summary>
	/// Every boss path first runs PrepareStageForBoss. The four world 4 bosses clear the current
	/// enemies and enter through a cinematic coroutine. All other types are taken from the enemy
	/// pool by their enum value.
	/// </summary>
	public void SpawnBoss(DataCache.EnemyType boss)
	{
		Log("Spawning new boss: "+boss);
		PrepareStageForBoss();
		switch (boss)
		{
		case DataCache.EnemyType.BOSS_4A:
			PanelData<DataCache>.i.KillEnemies();
			StartCoroutine(PanelData<DataCinematics>.i.boss4AEntersTheStage());
			break;
		case DataCache.EnemyType.BOSS_4B:
			PanelData<DataCache>.i.KillEnemies();
			StartCoroutine(PanelData<DataCinematics>.i.boss4BEntersTheStage());
			break;
		case DataCache.EnemyType.BOSS_4C:
			PanelData<DataCache>.i.KillEnemies();
			StartCoroutine(PanelData<DataCinematics>.i.boss4CEntersTheStage());
			break;
		case DataCache.EnemyType.BOSS_4S:
			PanelData<DataCache>.i.KillEnemies();
			StartCoroutine(PanelData<DataCinematics>.i.boss4SEntersTheStage());
			break;
		default:
			EnemyManager NewBoss = PanelData<DataCache>.i.Enemies.ActivateItem((int)boss) as EnemyManager;
			// Pooled bosses appear at a random x inside GameBounds, at the spawn point's height
			// and on the gameplay depth plane.
			NewBoss.myT.position = new Vector3(UnityEngine.Random.Range(DataPlayer.i.GameBounds.xMin, DataPlayer.i.GameBounds.xMax),
			                                   BossSpawnPoint.position.y, DataPlayer.i.GameDepthPlane);
			if(boss == DataCache.EnemyType.BOSS_5)
			{
				// BOSS_5 is also tweened over 5 seconds to 30 units above the game centre, and its
				// own Move routine is started.
				NewBoss.gameObject.MoveTo(DataPlayer.i.GameCenter + Vector3.up*30.0f,5f,0.0f, EaseType.easeOutSine);
				(NewBoss as EnemyManagerBoss5).Move();
			}
			break;
		}
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossAppears);
	}
	float asteroidRainChance;
	/// <summary>
	/// Runs as a coroutine started by name, so that FinishStage and EnterStage can stop it with
	/// StopCoroutine("addAsteroids"). Unity's string overload only stops coroutines that were
	/// started by name. The waits use ElapsedTime, so they freeze while the game is paused.
	/// </summary>
	private IEnumerator 	addAsteroids()
	{
		Log("Stage has asteroids!");
		float waitTime = timeBeforeSpawningAsteroids;
		while(waitTime > 0)
		{
			waitTime -= ElapsedTime;
			yield return new WaitForEndOfFrame();
		}
		
		Log("Spawning asteroids");
		// Total spawning budget grows with level, capped at 30. Example: level 13 gives min(1 +
		// 13*0.5, 30) = 7.5 seconds, and Survival scales that by 0.66 to 4.95.
		remainingSpawningTime = 
			Mathf.Min(baseTimeToKeepSpawning + CurrentLevel*timeToKeepSpawningPerLevel, maxTimeToKeepSpawning);
		if(CurrentGameType == GameType.Survival)
		{
			remainingSpawningTime *= 0.66f;
		}
		
		while(remainingSpawningTime > 0 && IsPlaying)
		{
			asteroidChance = UnityEngine.Random.Range(0f,1f);
			// The top 1.5% of rolls gives the large boost asteroid, which has the longest
			// interval.
			if(asteroidChance > 0.985f)
			{
				asteroidType = DataCache.EnemyType.AsteroidLargeBoostB;
				remainingTimeToNextAsteroid = timeToNextAsteroid[3];
			} 
			else 
			{
				if(asteroidChance < 0.5f)
				{
					// Low rolls get a level bonus of up to 0.5, which moves higher levels toward
					// bigger asteroids. Example: level 20 adds 0.01, so a roll of 0.495 becomes
					// 0.505 and gives a medium asteroid.
					asteroidChance += Mathf.Min(CurrentLevel*0.0005f, 0.5f);
				}
				if(asteroidChance < 0.5f)
				{
					asteroidType = DataCache.EnemyType.AsteroidSmallMoneyA;
					remainingTimeToNextAsteroid = timeToNextAsteroid[0];
				} 
				else if(asteroidChance < 0.8f)
				{
					asteroidType = DataCache.EnemyType.AsteroidMediumMoneyA;
					remainingTimeToNextAsteroid = timeToNextAsteroid[1];
				}
				else 
				{
					asteroidType = DataCache.EnemyType.AsteroidLargeMoneyA;
					remainingTimeToNextAsteroid = timeToNextAsteroid[2];
				}
				yield return new WaitForEndOfFrame();
			}
			// The interval shrinks by 0.125 seconds per level, with a floor of 1 second. Example
			// at level 13: a small asteroid waits 3 - 1.625 = 1.375 seconds, and at level 20 the
			// small interval of 3 - 2.5 = 0.5 is raised to 1.
			remainingTimeToNextAsteroid = Mathf.Max(remainingTimeToNextAsteroid - CurrentLevel*timeToNextAsteroidReductionPerLevel, minTimeToNextAsteroid);
			
			Log("New asteroid: "+asteroidType);
			Meteor newMeteor = PanelData<DataCache>.i.Enemies.ActivateItem((int)asteroidType) as Meteor;
			newMeteor.clearAndPush();
			// Each spawn spends its interval from the budget, so the budget limits how many
			// asteroids one stage receives.
			remainingSpawningTime -= remainingTimeToNextAsteroid;
			waitTime = remainingTimeToNextAsteroid;
			while(waitTime > 0 & IsPlaying)
			{
				waitTime -= ElapsedTime;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	/// <summary>
	/// Tuning values for addAsteroids. The four entries of timeToNextAsteroid are the base
	/// intervals for small, medium, large and boost asteroids, in that order.
	/// </summary>
	[Range(0,100)]
	private float 			timeBeforeSpawningAsteroids = 15f;
	[Range(0,1000)]
	private float 			timeToKeepSpawningPerLevel = 0.5f;
	[Range(0,100)]
	private float 			baseTimeToKeepSpawning = 1f;
	[Range(0,100)]
	private float 			maxTimeToKeepSpawning = 30f;
	[Range(0,100)]
	private float[]			timeToNextAsteroid = {3f, 4.5f, 6f, 10f};
	[Range(0,1000)]
	private float 			timeToNextAsteroidReductionPerLevel = 0.125f;
	[Range(0,100)]
	private float 			minTimeToNextAsteroid = 1f;
	float 					remainingTimeToNextAsteroid;
	float					remainingSpawningTime;
	float 					asteroidChance;
	
/// <summary>
/// Pause-time snapshot of asteroid rigidbodies, holding 35 slots. asteroidIndex records each
/// asteroid's position in EnemyList, and asteroidCount holds the last filled slot, not the number
/// of slots used.
/// </summary>
int[] asteroidIndex = new int[35];
Vector3[] asteroidVelocity = new Vector3[35];
Vector3[] asteroidAngularVelocity = new Vector3[35];
int asteroidCount;
	
	/// <summary>
	/// Stores the velocity and angular velocity of every Meteor in EnemyList and then zeroes them,
	/// because rigidbody physics is not slowed by gameSpeed.
	/// </summary>
	private void pauseAsteroids()
	{
		asteroidCount = -1;
		for(int i=0; i<EnemyList.Count; i++)
		{
			Meteor meteor = EnemyList[i].gameObject.GetComponent<Meteor>();
			if(meteor != null)
			{
				asteroidCount++;
				Rigidbody rb = EnemyList[i].rigidbody;
				asteroidIndex[asteroidCount] = i;
				asteroidVelocity[asteroidCount] = rb.velocity;
				asteroidAngularVelocity[asteroidCount] = rb.angularVelocity;
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;
			}
		}
	}
	private void resumeAsteroids()
	{
		Rigidbody rb;
		// asteroidCount is the last filled index, so the loop runs asteroidCount+1 times; after a
		// pause with no meteors it is -1 and the loop does not run. Restoring by stored index
		// requires EnemyList to keep the same order while the game is paused.
		for(int i=0; i<asteroidCount+1; i++)
		{
			rb = EnemyList[asteroidIndex[i]].rigidbody;
			rb.velocity = asteroidVelocity[i];
			rb.angularVelocity = asteroidAngularVelocity[i];
		}
	}
	/// <summary>
	/// Example: Campaign level 13 draws 65 to 100 and adds 13, giving 78 to 113 seconds. Survival
	/// replaces the draw with SurvivalChangeTime. BossBattle uses 1 second, so the next queued boss
	/// comes almost at once. Other types keep the plain draw.
	/// </summary>
	private void StartStageTime()
	{
		StageIsClear = false;
		StageLength  = UnityEngine.Random.Range(BASE_STAGE_MINLENGTH, BASE_STAGE_MAXLENGTH);
		switch(CurrentGameType)
		{
		case GameType.Campaign:
		{
			StageLength += Mathf.Clamp(CurrentLevel, 0, 40);
			break;
		}
		case GameType.Survival:
		{
			StageLength = SurvivalChangeTime;
			break;
		}
		case GameType.BossBattle: 
		{
			StageLength = 1f;
			break;
		}
		}
		
		StageMaxLength = StageLength;
	}
	
	private void ResetStageTime()
	{
		PanelUI<UIStage>.UI.SwitchToStageBar();
		PanelUI<UIStage>.UI.SetStage(1f);
	}
	
	/// <summary>
	/// Unpausing first restores gameSpeed and asteroid velocities before the stage winds down. A
	/// flee makes the player unable to die during the wind-down.
	/// </summary>
	public void FinishStage(bool HasFled)
	{
		if(GameIsPaused) UnPause();
		IsInBoss = false;
		IsPlaying = false;
		IsFleeing = HasFled;
		if(IsFleeing)
		{
			PanelData<DataPlayer>.i.Data.CanDie = false;
		}
		PanelData<DataCache>.i.StopSpawning();
		StopCoroutine("addAsteroids");
		StartCoroutine(WaitAndClear());
	}
	
	/// <summary>
	/// Waits up to 10 real seconds for the remaining enemies and enemy bullets to clear. The wait
	/// is skipped when fleeing or once the player is dead, and a dead player adds a 2-second pause
	/// first. Afterwards it disables the player, clears all pooled objects and moves on to the
	/// rewards screen.
	/// </summary>
	private IEnumerator WaitAndClear()
	{
		if(PanelData<DataPlayer>.i.Data.IsDead)
		{
			yield return new WaitForSeconds(2);
		}
		float waitTime = 10;
		while(!IsFleeing && waitTime > 0 && (PanelData<DataStage>.i.CurrentEnemyCount > 0 || PanelData<DataStage>.i.EnemyBullets.Count > 0) && !PanelData<DataPlayer>.i.Data.IsDead)
		{
			waitTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		DataPlayer.i.lookUp();
		DataPlayer.DisablePlayer();
		PanelData<DataMusic>.i.CrossfadeTrackC(DataMusic.MusicTrackFiles.Menu2, false, false);
		yield return new WaitForSeconds(1f);
		
		ResetStageTime();
		IsPlaying = false;
		PanelData<DataCache>.i.ClearAll();
		
		StartCoroutine(DismissStageToRewards());
	}
	
	/// <summary>
	/// Does nothing if the stage UI is already disabled. Otherwise it resets the HUD bars, restores
	/// the menu panels for non-gamepad layouts, slows the background to menu speeds and flies the
	/// player and camera back before opening the rewards panel.
	/// </summary>
	private IEnumerator DismissStageToRewards()
	{
		if(PanelUI<UIStage>.Enabled == false) yield break;
		if(PanelData<DataPlayer>.i.Data.IsDead)
		{
			Respawn(false);
		}
		DataPlayer.DisablePlayer();
		PanelData<DataPlayer>.i.setNormalMatcap();
		
		PanelData<DataPlayer>.i.Data.ChargedEnergy = 0f;
		PanelUI<UIStage>.UI.SetEnergy(0f);
		PanelUI<UIStage>.UI.SetHull(0f);
		PanelUI<UIStage>.UI.SetStage(0f);
		
		StartCoroutine(PanelUI<UIStage>.Disable(true));
		if(DataGame.Orientation != DataGame.OrientationType.Gamepad)
		{
			StartCoroutine(PanelUI<UIMenu_Top>.Enable(true));
			StartCoroutine(PanelUI<UIMenu_Bottom>.Enable(true));
		}
		
		PanelData<DataCamera>.i.LerpStarsSpeedScale(BASE_STAR_MENU_LENGTH, 1.0f);
		PanelData<DataCamera>.i.LerpScrollSpeed(BASE_BACKGROUND_MENU_SPEED, 1.0f);
		PanelData<DataCamera>.i.LerpStarsSpeed(BASE_STAR_SPEED, 1.0f);
		
		DataPlayer.i.gameObject.MoveTo(PlayerStartPosition.transform.position, 2, 1, EaseType.easeInOutQuad);
		
		if(DataGame.Orientation != DataGame.OrientationType.Gamepad)
		{
			PanelData<DataCamera>.i.GoTo(DataCamera.Positions.Survival, 2f);
		} else {
			PanelData<DataCamera>.i.GoTo(DataCamera.Positions.SurvivalGamepad, 2f);
		}
		
		
		StartCoroutine(PanelUI<UIRewards>.Enable(true));
	}
	/// <summary>
	/// Offsets each axis by 10 to maxDistance units with a random sign. Example: point (0,0) with
	/// maxDistance 30 can give (-18, 27). Points outside OutOfBounds are discarded and the method
	/// recurses with fresh random values until one lands inside.
	/// </summary>
	public Vector3 GetRandomPointAroundPoint(Vector3 point, float maxDistance)
	{
		float minDistance = 10;
		float deltaX = UnityEngine.Random.Range(minDistance, maxDistance);
		float deltaY = UnityEngine.Random.Range(minDistance, maxDistance);
		if(UnityEngine.Random.Range(0,1f) < 0.5f) deltaX *= -1f;
		if(UnityEngine.Random.Range(0,1f) < 0.5f) deltaY *= -1f;
		Vector3 P = new Vector3(point.x + deltaX, point.y + deltaY, DataPlayer.i.GameDepthPlane);
		if(OutOfBounds(P)) return GetRandomPointAroundPoint(point, maxDistance);
		return P;
	}
	
	/// <summary>
	/// x spans the full GameBounds width, and y runs from the top edge down by heightLimit of the
	/// height. Example: heightLimit 0.5 keeps points in the upper half.
	/// </summary>
	public Vector3 GetRandomStagePoint(float heightLimit)
	{
		return new Vector3(UnityEngine.Random.Range(DataPlayer.i.GameBounds.x, DataPlayer.i.GameBounds.x + DataPlayer.i.GameBounds.width), 
		                   UnityEngine.Random.Range(DataPlayer.i.GameBounds.yMax, DataPlayer.i.GameBounds.yMax - DataPlayer.i.GameBounds.height*heightLimit),
		                   DataPlayer.i.GameDepthPlane);
	}
	
	public void Respawn(bool isReplay)
	{
		Log("Player is respawning");
		DataPlayer.i.lookUp();
		DataPlayer.i.toggleMeshVisibility(true);
	}
	
	/// <summary>
	/// The options value is cast straight to the enum, so its order must match Easy, Normal, Hard,
	/// Insane. Survival adds 3 to both limits. Example: Normal Survival allows 12 enemies and 6
	/// elites.
	/// </summary>
	public void applyDifficulty()
	{
		Difficulty = (DataStage.DifficultyMode)DataOptions.i.Difficulty;
		switch(Difficulty)
		{
		case DataStage.DifficultyMode.Easy:
		{
			MaxEnemyCount = 5f;
			MaxElite = 2;
			break;
		}
		case DataStage.DifficultyMode.Normal:
		{
			MaxEnemyCount = 9f;
			MaxElite = 3;
			break;
		}
		case DataStage.DifficultyMode.Hard:
		{
			MaxEnemyCount = 9f;
			MaxElite = 5;
			break;
		}
		case DataStage.DifficultyMode.Insane:
		{
			MaxEnemyCount = 12f;
			MaxElite = 12;
			break;
		}
		}
		if(CurrentGameType == GameType.Survival)
		{
			MaxEnemyCount += 3f;
			MaxElite += 3;
		}
	}
	
	/// <summary>
	/// Called from Update for Survival and BossBattle level changes. Passing false skips hiding the
	/// main menu and resetting stage objects, so counters such as BeatenBosses carry over.
	/// </summary>
	public void EnterStage(bool ResetAll)
	{
		StartCoroutine(EnterStage(CurrentWorld, CurrentStage, ResetAll));
	}
	
	/// <summary>
	/// Steps run in order. Difficulty is applied after CurrentGameType is already set, since the
	/// Survival bonus depends on it. The world and stage indexes are updated before the level label
	/// is refreshed. IsPlaying becomes true only at the end, after the 2-second camera move.
	/// </summary>
	public IEnumerator EnterStage(int World, int Stage, bool stageIsStartingNotUpgrading = true)
	{
		DataPlayer.i.lookUp();
		if(CurrentGameType == GameType.Campaign && World == 1 && Stage == 1)
		{
			yield return StartCoroutine(waitForTutorial());
		}
		applyGameSpeed();
		applyDifficulty();
		
		StopCoroutine("addAsteroids");
		asteroidRainChance = UnityEngine.Random.Range(0f,1f);
		// Roughly one stage in three gets asteroids; forceAsteroids or the ForceMeteors skill
		// outside Campaign make it certain.
		if(forceAsteroids || asteroidRainChance <= 1f/3f || (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ForceMeteors) && CurrentGameType != GameType.Campaign) )
		{
			StartCoroutine("addAsteroids");
		}
		yield return StartCoroutine(moveCameraToGamePosition());
		if(stageIsStartingNotUpgrading)
		{
			hideMainMenu();
		}
		
		if(CurrentGameType != GameType.BossBattle)
		{
			playStageMusic(World, Stage);
		}
		UpdateData();
		updateWorldAndStageIndex(World, Stage);
		
		if(stageIsStartingNotUpgrading)
		{
			Log(string.Format("Entering new stage, world: {0} index: {1} level: {2}", CurrentWorld, CurrentStage, CurrentLevel));
		} else 
		{
			Log(string.Format("Upgrading to next level: {0}", CurrentLevel));
		}
		
		if(IsInBoss == false) switchToNormalBackground(1f);
		updateLevelLabel();
		if(stageIsStartingNotUpgrading)
		{
			resetStageObjects();
		}
		
		// A large placeholder keeps Update's countdown from expiring during the 0.5-second delay
		// before CalculateAndStartTime sets the real length.
		StageLength = 10000f;
		StartCoroutine(CalculateAndStartTime());
		
		if(CurrentGameType != GameType.BossBattle)
		{
			startEnemyGeneration();
		}	
		startPlayerShooting();
		
		hasFleed = false;
		hasDied = false;
		IsPlaying = true;
	}
	
	private bool					flagTutorialHasFinished = false;
	/// <summary>
	/// Opens the tutorial panel and polls every frame until tutorialFinished sets the flag through
	/// the registered callback. EnterStage yields on this before starting the first campaign stage.
	/// </summary>
	private IEnumerator waitForTutorial()
	{
		flagTutorialHasFinished = false;
		StartCoroutine(PanelUI<UITutorial>.Enable(true));
		PanelUI<UITutorial>.UI.setCallbackFunction(tutorialFinished);
		while(flagTutorialHasFinished == false)
		{
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}
	private void tutorialFinished()
	{
		StartCoroutine(PanelUI<UITutorial>.Disable(true));
		flagTutorialHasFinished = true;
	}
	
	private void startPlayerShooting()
{
		DataPlayer.i.StartShooting();
	}
	
	private void startEnemyGeneration()
	{
		DataCache.i.StartSpawning();
	}
	
	private void resetStageObjects()
	{
		PanelUI<UIStage>.UI.updateSkillIconStatus();
		hasSpawnedCampaignBoss = false;
		DataPlayer.i.PrepareData();
		BeatenBosses = 0;
		// The CrazyMan skill starts the stage with a full warmup, so EnemyWarmupCount allows the
		// full enemy count at once.
		if(DataHangar.i.hasEquipedSkill(SkillData.SkillType.CrazyMan))
		{
			CurrentEnemyWarmup = MaxEnemyWarmup;
		} else {
			CurrentEnemyWarmup = 0;
		}
		AvaliableCoin = 0;
		MaxCoin = 0;
		IsInBoss = false;
		SpawnedEnemyCount = 0;
		KilledEnemyCount = 0;
	}
	
	private  void updateLevelLabel()
	{
		PanelUI<UIStage>.UI.SetLevelLabel(CurrentLevel);
	}
	
	private void updateWorldAndStageIndex(int World, int Stage)
	{
		CurrentWorld = World;
		CurrentStage = Stage;
	}
	
	private void playStageMusic(int World, int Stage)
	{
		if(CurrentGameType == GameType.Survival)
		{
			PanelData<DataMusic>.i.CrossfadeTrackC(PanelData<DataMusic>.i.GetRandomStageMusic(false), false, true);
		} else 
		{
			PanelData<DataMusic>.i.CrossfadeTrackC(PanelData<DataMusic>.i.GetMusicForStage(World, Stage), false, true);
		}
		PanelUI<UIStage>.UI.SwitchToStageBar();
	}
	
	private void hideMainMenu()
	{
		StartCoroutine(PanelUI<UIStage>.Enable(true));
	}
	
	private IEnumerator moveCameraToGamePosition()
	{
		PanelData<DataCamera>.i.GoTo(DataCamera.Positions.GamePlay, 2f);
		yield return new WaitForSeconds(2f);
	}
	
	
	private void applyGameSpeed()
	{
		// Base speed is 1 plus the AmmoSpeed stat value. Example: a stat value of 0.2 gives 1.2,
		// which the P0 format logs as 120 %.
		baseGameSpeed = 1.0f + Stats.GetValue(Stats.StatType.AmmoSpeed, Stats.GetEffectiveLevel(Stats.StatType.AmmoSpeed, PanelData<DataHangar>.i.AmmoSpeedLevel));
		gameSpeed = baseGameSpeed;
		Log(string.Format("Gamespeed: {0:P0}", gameSpeed));
	}
	
	private IEnumerator CalculateAndStartTime()
	{
		yield return new WaitForSeconds(0.5f);
		StartStageTime();
	}
	
	public void switchToNormalBackground()
	{
		switchToNormalBackground(1.5f);
	}
	
	/// <summary>
	/// Normal play speeds; it also switches the bullet camera back on, which
	/// SwitchToCinematicBackground turns off.
	/// </summary>
	public void switchToNormalBackground(float SwitchTime)
	{
		Log("Background is in normal mode");
		PanelData<DataCamera>.i.LerpStarsSpeedScale(BASE_STAR_PLAY_LENGTH, SwitchTime);
		PanelData<DataCamera>.i.LerpStarsSpeed(BASE_STAR_SPEED, SwitchTime);
		PanelData<DataCamera>.i.LerpScrollSpeed(BASE_BACKGROUND_PLAY_SPEED, SwitchTime);
		PanelData<DataCamera>.i.bulletCamera.enabled = true;
	}
	
	public void SwitchToSpecialBackground()
	{
		SwitchToSpecialBackground(1.5f);
	}
	
	public void SwitchToSpecialBackground(float SwitchTime)
	{
		Log("Background is in special mode");
		// Star length eases in over 1.5 times the given time, more slowly than star speed and
		// scroll.
		PanelData<DataCamera>.i.LerpStarsSpeedScale(BASE_STAR_OVERLOAD_LENGTH, 1.5f * SwitchTime);
		PanelData<DataCamera>.i.LerpStarsSpeed(BASE_STAR_OVERLOAD_SPEED, SwitchTime);
		PanelData<DataCamera>.i.LerpScrollSpeed(BASE_BACKGROUND_OVERLOAD_SPEED, SwitchTime);
	}
	
	public void SwitchToCinematicBackground()
	{
		SwitchToCinematicBackground(0f);
	}
	
	public void SwitchToCinematicBackground(float SwitchTime)
	{
		Log("Background is in cinematic mode");
		PanelData<DataCamera>.i.LerpStarsSpeedScale(BASE_STAR_MENU_LENGTH, SwitchTime);
		PanelData<DataCamera>.i.LerpScrollSpeed(0, SwitchTime);
		PanelData<DataCamera>.i.LerpStarsSpeed(BASE_STAR_SPEED, SwitchTime);
		PanelData<DataCamera>.i.bulletCamera.enabled = false;
	}
	
	public bool GameIsPaused {get; set;}
	
	public void 		UnPause()
	{
		Log("Un-pausing game");
		DataPlayer.i.ClearTaps();
		PanelUI<UIStage>.UI.SetUnpausedUI();
		gameSpeed = baseGameSpeed;
		GameIsPaused = false;
		PanelData<DataMusic>.i.RestoreFx();
		StopCoroutine("SwitchPausePanel");
		// Resuming the asteroids restores their saved velocities; pausing zeroes gameSpeed and so
		// freezes ElapsedTime, the stage timer and asteroid waits.
		StartCoroutine(SwitchPausePanel(gameSpeed));
		resumeAsteroids();
		DataPlayer.i.ControlIsActive = true;
	}
	
	public void 		Pause()
	{
		Log("Pausing game");
		DataPlayer.i.ClearTaps();
		gameSpeed = 0;
		GameIsPaused = true;
		PanelData<DataMusic>.i.MuteFx();
		StopCoroutine("SwitchPausePanel");
		StartCoroutine(SwitchPausePanel(gameSpeed));
		pauseAsteroids();
		DataPlayer.i.ControlIsActive = false;
	}
	
	/// <summary>
	/// A speed of 0 pauses iTween, the stars and the scroll and shows the pause panel that matches
	/// the input layout. Any other speed hides the panel and eases the scroll back to play speed
	/// scaled by NewSpeed.
	/// </summary>
	private IEnumerator SwitchPausePanel(float NewSpeed)
	{
		if(NewSpeed == 0)
		{
			iTween.Pause();
			PanelData<DataCamera>.i.PauseStars();
			PanelData<DataCamera>.i.LerpScrollSpeed(0, 0);
			if(DataGame.Orientation != DataGame.OrientationType.Gamepad)
			{
				StartCoroutine(PanelUI<UIPause>.Enable(true));
			} else {
				StartCoroutine(PanelUI<UIPause_Gamepad>.Enable(true));
			}
		} else {
			if(DataGame.Orientation != DataGame.OrientationType.Gamepad)
			{
				StartCoroutine(PanelUI<UIPause>.Disable(true));
			} else {
				StartCoroutine(PanelUI<UIPause_Gamepad>.Disable(true));
			}
			PanelData<DataCamera>.i.LerpScrollSpeed(BASE_BACKGROUND_PLAY_SPEED*NewSpeed, 0.15f);
			PanelData<DataCamera>.i.UnpauseStars();
			iTween.Resume();
		}
		yield return -1;
	}
	
	/// <summary>
	/// When the options panel is open over the pause menu, this returns to the pause menu. When
	/// paused, it resumes. When playing, it pauses. Outside play and unpaused, it does nothing.
	/// </summary>
	public void 		TogglePause()
	{
		Log("Toggling pause");
		if(GameIsPaused && PanelUI<UIOptions>.IsShowing)
		{
			StartCoroutine(PanelUI<UIOptions>.Disable(true));
			if(DataGame.Orientation != DataGame.OrientationType.Gamepad)
			{
				StartCoroutine(PanelUI<UIPause>.Enable(true));
			} else {
				StartCoroutine(PanelUI<UIPause_Gamepad>.Enable(true));
			}
		} else
		if(GameIsPaused)
		{
			UnPause();
		} else if(IsPlaying)
		{
			Pause();
		}
	}


    /// <summary>
    /// StageData.Load takes zero-based indexes, so one is subtracted from the 1-based world and
    /// stage.
    /// </summary>
    public StageData GetCurrentStageData()
    {
        return StageData.Load(CurrentWorld-1, CurrentStage-1);
    }

	public void setRandomBackgroundScene()
	{
		addBackgroundScene(UnityEngine.Random.Range(0, BackgroundScenes.Length));
	}

	/// <summary>
	/// Receives CurrentLevel-1 and adds the one back. Multiples of 10 use scene 4, and levels 1 to
	/// 9, 11 to 19, 21 to 29 and 31 to 39 use scenes 0 to 3. Other levels, such as 41, match no
	/// branch and keep the current background.
	/// </summary>
	public void setBackgroundScene(int level)
	{
		level++;
		if(level % 10 == 0)
		{
			addBackgroundScene(4);
		} else if(level < 10)
		{
			addBackgroundScene(0);
		} else if(level < 20)
		{
			addBackgroundScene(1);
		} else if(level < 30)
		{
			addBackgroundScene(2);
		} else if(level < 40)
		{
			addBackgroundScene(3);
		}
	}

	/// <summary>
	/// A new index destroys the old scene and instantiates the chosen prefab plus two random ones
	/// from indexes 0 to 3. The same index only re-rotates the last instantiated object.
	/// </summary>
	private void addBackgroundScene(int sceneIndex)
	{
		if(sceneIndex != currentBackgroundScene)
		{
			clearCurrentBackgroundScene();
			addNewBackground(sceneIndex);
			for(int i=0; i<=1; i++)
			{
				addNewBackground(UnityEngine.Random.Range(0, 4));
			}
			// addNewBackground overwrites currentBackgroundScene with each random extra, so the
			// chosen index has to be written back here.
			currentBackgroundScene = sceneIndex;
		} else {
			loadedBackgroundScene.rotation = getRandomRotation();
		}
	}

	private void addNewBackground(int sceneIndex)
	{
		GameObject scene = Instantiate(BackgroundScenes[sceneIndex]) as GameObject;
		scene.transform.rotation = getRandomRotation();
		scene.transform.parent = BackgroundSceneRoot;
		currentBackgroundScene = sceneIndex;
		loadedBackgroundScene = scene.transform;
	}

	private Quaternion getRandomRotation()
	{
		return Quaternion.Euler(UnityEngine.Random.Range(-360f, 360f), UnityEngine.Random.Range(-360f, 360f), UnityEngine.Random.Range(-360f, 360f));
	}

	private void clearCurrentBackgroundScene()
	{
		// Destroy takes effect at the end of the frame, so the children can be iterated while they
		// are being destroyed.
		foreach(Transform child in BackgroundSceneRoot)
		{
			Destroy(child.gameObject);
		}
	}

    /// <summary>
    /// Frame time scaled by GameSpeed. Example: deltaTime 0.016 with gameSpeed 1.2 and effectSpeed
    /// 0.5 gives 0.0096. It is 0 while paused.
    /// </summary>
    public float ElapsedTime
	{
		get
		{
			return Time.deltaTime*GameSpeed;
		}
	}

	
	public float GameSpeed
	{
		get
		{
			return gameSpeed * effectSpeed;
		}
	}

	/// <summary>
	/// Nothing runs until the low-level cache is built. Pooled objects get their frame update only
	/// when the game is not paused and not in a cinematic. The stage timer runs only while playing
	/// and not in a boss fight.
	/// </summary>
	private void Update()
	{
		if(DataGame.i.HasBuiltLowLevelCache)
		{
			if(DataCache.Ready && !GameIsPaused && !PanelData<DataCinematics>.i.IsInCinematic) 
			{
				PanelData<DataCache>.i.FrameUpdate();
			}
			if(CurrentEnemyWarmup < MaxEnemyWarmup) CurrentEnemyWarmup += Time.deltaTime*GameSpeed;
			
			if(IsPlaying && !IsInBoss)
			{
				if(!hasDied || !hasFleed)
				{
					StageLength -= PanelData<DataStage>.i.ElapsedTime;
				
					PanelUI<UIStage>.UI.SetStage(StageLength/StageMaxLength);
					if(StageLength < 0 && IsPlaying)
					{
						// BossBattle advances two stages per boss and re-enters without a reset,
						// then spawns the next queued boss. The short timer from StartStageTime
						// sets the pace between bosses.
						if(CurrentGameType == GameType.BossBattle && PendingBosses.Count > BeatenBosses)
						{
							Log("Boss battle new boss");
							CurrentStage += 2;
							EnterStage(false);
							SpawnBoss(PendingBosses[BeatenBosses]);
						} else if(CurrentGameType == GameType.Survival)
						{
							// The boss roll spans five 2.5% bands, so 12.5% of Survival level
							// changes bring a boss. Any other roll moves on to the next level
							// instead.
							float chance = UnityEngine.Random.Range(0, 1f);
							CurrentStage += 1;
							if(forceSurvivalBoss) chance = 0.09f;
							if(chance < 0.025f)
							{
								SpawnBoss(DataCache.EnemyType.BOSS_1S);
							} else if(chance < 0.05f) 
							{
								SpawnBoss(DataCache.EnemyType.BOSS_2S);
							} else if(chance < 0.075f)
							{
								SpawnBoss(DataCache.EnemyType.BOSS_3S);
							} else if(chance < 0.1f)
							{
								SpawnBoss(DataCache.EnemyType.BOSS_4S);
							} else if(chance < 0.125f)
							{
								SpawnBoss(DataCache.EnemyType.BOSS_5);
							}
							if(chance < 0.125f)
							{
								Log("Survival new boss");
								DataCache.i.StopSpawning();
							} else {
								// Clearing IsPlaying stops the countdown until the re-entered
								// stage sets it true again after the camera move.
								IsPlaying = false;
								Log("Survival new level: "+CurrentLevel);
								EnterStage(false);
							}
						} else if (CurrentGameType == GameType.Campaign && LevelHasBoss(CurrentLevel) > 0 && !hasSpawnedCampaignBoss)
						{
							Log("Campaign new boss");
							switch(CurrentLevel)
							{
							case 3:
								SpawnBoss(DataCache.EnemyType.BOSS_1A);
								break;
							case 6:
								SpawnBoss(DataCache.EnemyType.BOSS_1B);
								break;
							case 9:
								SpawnBoss(DataCache.EnemyType.BOSS_1C);
								break;
							case 10:
								SpawnBoss(DataCache.EnemyType.BOSS_1S);
								break;
							case 13:
								SpawnBoss(DataCache.EnemyType.BOSS_2A);
								break;
							case 16:
								SpawnBoss(DataCache.EnemyType.BOSS_2B);
								break;
							case 19:
								SpawnBoss(DataCache.EnemyType.BOSS_2C);
								break;
							case 20:
								SpawnBoss(DataCache.EnemyType.BOSS_2S);
								break;
							case 23:
								SpawnBoss(DataCache.EnemyType.BOSS_3A);
								break;
							case 26:
								SpawnBoss(DataCache.EnemyType.BOSS_3B);
								break;
							case 29:
								SpawnBoss(DataCache.EnemyType.BOSS_3C);
								break;
							case 30:
								SpawnBoss(DataCache.EnemyType.BOSS_3S);
								break;
							case 33:
								SpawnBoss(DataCache.EnemyType.BOSS_4A);
								break;
							case 36:
								SpawnBoss(DataCache.EnemyType.BOSS_4B);
								break;
							case 39:
								SpawnBoss(DataCache.EnemyType.BOSS_4C);
								break;
							case 40:
								SpawnBoss(DataCache.EnemyType.BOSS_4S);
								break;
							default:
								FinishStage(false);
								break;
							}
							// Set even when the default case finishes the stage, so each campaign
							// stage triggers its boss at most once.
							hasSpawnedCampaignBoss = true;
						} else
						{
							// Reached by a campaign level with no boss, by any timer expiry
							// after the campaign boss has been handled, or by a boss battle
							// whose queued bosses are all beaten.
							Log("Stage clear");
							StageIsClear = true;
							FinishStage(false);
						}
					}
				}
			}
		}
	}
}
