/*
 * Runs one pooled enemy: when it turns active it registers with the stage data, rebuilds its stats
 * from the current level and difficulty, flies in if it can move, and runs one AI coroutine per
 * AIProxy until their actions run out, then flies off and dies. Most decisions (boss, elite,
 * henchman, targeting) are an OR over all proxies, so one flagged proxy marks the whole enemy.
 * Hits go through applyHit, which lowers Data.ShieldResistance; at zero, PlayerKill either kills
 * at once or, for most bosses, first opens a three-second finishing window. Destroyed spawns
 * explosions, coins and random bonuses, and Die unwinds counters and coroutines before Kill. The
 * stage counters raised on activation are lowered by the inactive branch of OnStateChange.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EnemyManager : HelperHitEntity
{

    /// <summary>
    /// Index order matters: each proxy's Reset gets its index, and reset picks laser gun positions
    /// by index, so BOSS_1B, 1C, 4B, 4C, 1S, 3C and 3S need two or three proxies.
    /// </summary>
    public AIProxy[] AIs;

	public DataCache.EnemyType EnemyType;
	public float DisruptionLeft;

	/// <summary>
	/// Indexed by (int)Difficulty in Destroyed, so it needs an entry for each difficulty value;
	/// elites get 1.5 times the entry, e.g. 0.085 becomes 0.1275.
	/// </summary>
	public float[] BonusChance = new float[] {0.085f,0.07f,0.05f,0.02f};
	/// <summary>
	/// Multiplies every hit after the boss cap; 1 leaves damage unchanged.
	/// </summary>
	public float DamageReduction = 1;
	/// <summary>
	/// Multiplies a boss's WeaponCooldownBase in reset.
	/// </summary>
	public float BossCooldownScale = 1;
	
	/// <summary>
	/// reset multiplies this by BASE_STATS_SCALEDAMAGE before use: 0.18 × 0.75 = 0.135, then 0.1215
	/// on Hard.
	/// </summary>
	protected const float BASE_STATS_SCALE = 0.18f;
	/// <summary>
	/// reset multiplies this by 0.85 (1.275), and by 1.1 more on Insane (about 1.4025).
	/// </summary>
	protected const float BASE_STATS_SCALE_ELITE = 1.5f;
	protected const float BASE_STATS_SCALEDAMAGE = 0.75f;
	protected const float BASE_STATS_SCALEDAMAGE_ELITE = 0.2f;
	/// <summary>
	/// Boss shield multiplier: 20 on the base difficulty, 23 on Hard, 27 on Insane.
	/// </summary>
	protected const float BASE_BOSS_LIFE_SCALE = 20f;

	/// <summary>
	/// Delay passed to AIProxy.WaitForTime before a queued henchman appears.
	/// </summary>
	protected const float BASE_HENCHMAN_SPAWN_TIME = 10f;
	/// <summary>
	/// A henchman takes a quarter of each hit.
	/// </summary>
	protected const float BASE_HENCHMAN_DAMAGE_REDUCTION = 0.25f;
	protected const float BASE_HENCHMAN_REDIRECTED_DAMAGE = 0.25f;

	public float SpecialBelowLifeRatio = 0.05f;
    /// <summary>
    /// Tick interval in seconds for both AI loops (about a fifteenth of a second); also the unit by
    /// which DisruptionLeft runs down.
    /// </summary>
    protected const float BASE_AI_PER_SECOND = 0.06666667f;
    protected const float BASE_DISRUPTION_WHEN_HIT = 0.2f;
    protected const float BASE_AI_PAUSE_TIME = 0.1f;
    /// <summary>
    /// EnterStage tweens for 1.5 s, sets ImActive after 1.5 × 0.3 = 0.45 s, then waits the
    /// remaining 1.05 s.
    /// </summary>
    protected const float BASE_ENTER_TIME = 1.5f;
    protected const float BASE_ACTIVE_TIME_RATIO = 0.3f;
    protected const float BASE_ENTER_POINT_LIMIT = 0.33f;
    protected const float BASE_MOVE_POINT_LIMIT = 0.7f;
    protected const float BASE_EXIT_TIME = 1.5f;
    /// <summary>
    /// ExitStage sends the enemy to GameBounds.yMin minus 10 on y, keeping x.
    /// </summary>
    protected const float BASE_EXIT_DISPLACEMENT = 10f;
    /// <summary>
    /// Turn rate in degrees per unit of ElapsedTime in RotateMesh; it drops to 20 while chasing or
    /// firing the special laser.
    /// </summary>
    protected const float BASE_MAX_ANGLE_ROTATION = 90f;
	
	/// <summary>
	/// Cumulative thresholds on one roll: below 0.3 ammo (30%), below 0.6 engine (30%), below 0.75
	/// overload (15%), below 0.85 shooting (10%), the rest weapon (15%).
	/// </summary>
	protected const float BASE_BONUS_AMMO = 0.3f;
	protected const float BASE_BONUS_ENGINE = 0.6f;
	protected const float BASE_BONUS_OL = 0.75f;
	protected const float BASE_BONUS_SHOOTING = .85f;
	protected const float BASE_BONUS_WEAPON = 1f;
	
	public HelperLaser Laser;
	
	public tk2dUIProgressBar LifeBar;
    public GameObject[] EliteComponents;

    /// <summary>
    /// Cleared in reset and checked by AIManager's loop.
    /// </summary>
    public bool ImDead;
    /// <summary>
    /// Gates both applyHit damage and AIThread actions; cleared in reset and Die, set partway
    /// through EnterStage.
    /// </summary>
    public bool ImActive;
	
	public int ScoreValue;
	/// <summary>
	/// reset sets this to 1 for the BOSS_1B, 1C and 1S types; other types keep their assigned
	/// value.
	/// </summary>
	public int SpecialCount;
	/// <summary>
	/// Hit pulse: the mesh jumps to 1.1 times its rest scale and tweens back over 0.15 s, no more
	/// than once per scaleMinTime.
	/// </summary>
	public float scaleRatioOnHit = 1.1f;
	public float scaleMinTime = 0.2f;
	
	public EffectLoop Trail;
	public Texture NormalMatCap,LifeInDangerMatCap;
	
	/// <summary>
	/// Keeps a non-boss's life bar hidden until the first damaging hit.
	/// </summary>
	protected bool LifeEnabled;
    /// <summary>
    /// Rest scale of the mesh, taken once in Awake; the hit pulse and deactivation return the mesh
    /// to it.
    /// </summary>
    private Vector3 meshLocalScale;

    /// <summary>
    /// Name prefix of the child objects that clearBrokenTrails destroys.
    /// </summary>
    private const string TrailNameId = "Trail";
	
	/// <summary>
	/// Set during a boss's finishing window; if it is still true when the window ends,
	/// chanceToFinishMove kills the boss itself. hasBeenFinished raises coin drops in spawnMoney.
	/// </summary>
	public bool canBeFinished;
	public bool hasBeenFinished;
	/// <summary>
	/// Earliest Time.timeSinceLevelLoad at which the next hit pulse may start.
	/// </summary>
	protected float lastScaleTime ;
	Vector3 hitScale;

    void Awake()
    {
        // Awake runs once per object, so the rest scale is read before any hit pulse can change
        // it.
        prepareComponents();
    }

    private void prepareComponents()
    {
        // Laser may be absent; reset, RotateMesh and Die check it before use.
        Laser = gameObject.GetComponent<HelperLaser>();
        if (myMesh != null)
        {
            meshLocalScale = myMesh.localScale;
        }
    }

    /// <summary>
    /// Each Ai* query is true when any proxy has the flag, and false when AIs is empty.
    /// </summary>
    bool AiCanMove()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].CanMove)
			{
				return true;
			}
		}
		return false;
	}
	
	bool AiIsTargetting()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsTargetting)
			{
				return true;
			}
		}
		return false;
	}
	
	bool AiIsChasing()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsChasing)
			{
				return true;
			}
		}
		return false;
	}
	
	bool AiIsFiringLaser()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsFiringLaser)
			{
				return true;
			}
		}
		return false;
	}
	
	bool AiIsIndependent()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsIndependent)
			{
				return true;
			}
		}
		return false;
	}
	
	bool AiIsElite()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsElite)
			{
				return true;
			}
		}
		return false;
	}
	
	bool AiIsHenchman()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsHenchman)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A super boss counts as a boss too, so boss-only branches (damage cap, coins, trails, UI)
	/// also cover super bosses.
	/// </summary>
	public override bool AiIsBoss()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsBoss || AiIsSuperBoss())
			{
				return true;
			}
		}
		return false;
	}
	
	bool AiIsSuperBoss()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(AIs[i].IsSuperBoss)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True while some proxy has a synced attack assigned but has not yet turned SyncOn.
	/// </summary>
	public bool AiIsWaitingSync()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if((!AIs[i].SyncOn)&&(AIs[i].SyncAttack != HelperSkillAttack.AttackType.None))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True only when every proxy has SyncOn; an empty AIs also gives true.
	/// </summary>
	public bool AiIsSynced()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			if(!AIs[i].SyncOn)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Refuses a new synced attack while an earlier one is still pending; otherwise gives it to
	/// every proxy and raises the static AIProxy.CanExecuteSync flag, which all proxies share.
	/// </summary>
	public bool SetSyncedAttack(HelperSkillAttack.AttackType attack)
	{
		if(AiIsWaitingSync())
		{
			return false;
		}
		for(int i=0;i<AIs.Length;++i)
		{	
			AIs[i].SyncAttack = attack;
		}
		AIProxy.CanExecuteSync = true;
		return true;
	}
	
	public void UnsyncAi()
	{
		for(int i=0;i<AIs.Length;++i)
		{	
			AIs[i].SyncOn = false;
		}
	}

    void AiReset()
    {
        for (int i = 0; i < AIs.Length; ++i)
        {
            AIs[i].Reset(i);
        }
    }

    /// <summary>
    /// The level comes from the first proxy alone, and is 0 with no proxies; applyHit uses it in
    /// the boss damage cap.
    /// </summary>
    int AiLevel()
    {
        if (AIs.Length > 0)
        {
            return AIs[0].Level;
        }
        return 0;
    }

    /// <summary>
    /// Sum over all proxies; both AI loops run only while it is above zero.
    /// </summary>
    float AiActionsLeft()
	{
		float actionsLeft = 0;
		for(int i=0;i<AIs.Length;++i)
		{	
			actionsLeft += AIs[i].ActionsLeft;
		}
		return actionsLeft;
	}
	
	public override void FrameUpdate ()
	{
		base.FrameUpdate ();
		if(myMesh != null)
		{
			Vector3 lookDirection = Vector3.zero;
			// Targeting turns the mesh toward the player; otherwise it turns to face down, except
			// while a laser is firing, when the heading is held.
			if(AiIsTargetting())
			{
				lookDirection = DataPlayer.i.myT.position - myMesh.position;
				RotateMesh(lookDirection);
			}
			else if(!AiIsFiringLaser())
			{
				lookDirection = Vector3.down;
				RotateMesh(lookDirection);
			}
		}
	}

    /// <summary>
    /// Turns the mesh at once, in the XY plane: the angle between -up and the target direction,
    /// plus the offset, signed by the z of their cross product. Example: -up = (0,-1,0) and the
    /// target straight right (1,0,0) give 90° and z = 1, so a +90° turn brings -up onto (1,0,0).
    /// </summary>
    public static void MeshLook(Vector3 lookPosition, Transform mesh, float angleOffset)
    {
        Vector3 lookDirection = lookPosition - mesh.position;
        float angle = Vector3.Angle(-mesh.up, lookDirection) + angleOffset;
        angle *= Mathf.Sign(Vector3.Cross(-mesh.up, lookDirection).z);
        mesh.transform.Rotate(new Vector3(0, 0, angle));
    }

    public void MeshLook(Vector3 lookPosition)
    {
        if (myMesh != null)
        {
            MeshLook(lookPosition, myMesh, 0);
        }
    }
	
	/// <summary>
	/// Same turn as MeshLook but limited per call: with ElapsedTime 0.02 it turns at most 1.8°, or
	/// 0.4° while chasing or firing the special; a smaller remaining angle is used as is, so it
	/// never overshoots.
	/// </summary>
	public void RotateMesh(Vector3 lookDirection)
	{
		if(myMesh != null)
		{
			float possibleAngle = (AiIsChasing() || (Laser != null && Laser.IsFiringSpecial)?20f:BASE_MAX_ANGLE_ROTATION)*PanelData<DataStage>.i.ElapsedTime;
			float newAngle = Vector3.Angle(-myMesh.up,lookDirection);
			if(possibleAngle > newAngle)
			{
				possibleAngle = newAngle;
			}
			
			possibleAngle *= Mathf.Sign(Vector3.Cross(-myMesh.up,lookDirection).z);
			// A zero angle means the mesh already faces the direction, and the cross product would
			// then give no sign.
			if(newAngle!= 0)
			{
				myMesh.Rotate(new Vector3(0,0,possibleAngle));
			}
		}
	}
	
	protected override void OnStateChange ()
	{
        // Until the low-level cache is built, state changes are ignored completely, so neither
        // base handling nor the stage counters run.
        if (!PanelData<DataGame>.i.HasBuiltLowLevelCache)
        {
            return;
        }

		base.OnStateChange ();
		if(State == STATE.ACTIVE)
		{
			// Registration on activation; the inactive branch removes the entry and lowers
			// CurrentEnemyCount, while SpawnedEnemyCount only grows.
			PanelData<DataStage>.i.EnemyList.Add(myT);
			PanelData<DataStage>.i.CurrentEnemyCount++;
			PanelData<DataStage>.i.SpawnedEnemyCount++;
			
			// MaxCoin grows by 1 for a normal enemy, 100 for a boss and 10 for an elite, using the
			// proxy flags as they are before reset can drop an elite flag.
			if(!AiIsElite() && !AiIsBoss())
			{
				PanelData<DataStage>.i.MaxCoin ++;				
			}
			else if(AiIsBoss())
			{
				PanelData<DataStage>.i.CurrentBoss = this;
				PanelData<DataStage>.i.MaxCoin += 100;				
			}
			else
			{
				PanelData<DataStage>.i.MaxCoin += 10;
				
			}
			
			canBeFinished = false;
			hasBeenFinished = false;
			
			// Henchmen are queued for bosses on levels 9, 19 and 29 (one) and 10, 20 and 30 (two);
			// CreateHenchMan adds them only on Hard or Insane.
			if(AiIsBoss()||AiIsSuperBoss())
			{
				switch(PanelData<DataStage>.i.CurrentLevel)
				{
				case 9:
					CreateHenchMan(DataCache.EnemyType.Tier1C);
					break;
				case 10:
					CreateHenchMan(DataCache.EnemyType.Tier1C);
					CreateHenchMan(DataCache.EnemyType.Tier2C);
					break;
				case 19:
					CreateHenchMan(DataCache.EnemyType.Tier3C);
					break;
				case 20:
					CreateHenchMan(DataCache.EnemyType.Tier3C);
					CreateHenchMan(DataCache.EnemyType.Tier4C);
					break;
				case 29:
					CreateHenchMan(DataCache.EnemyType.Tier5C);
					break;
				case 30:
					CreateHenchMan(DataCache.EnemyType.Tier5C);
					CreateHenchMan(DataCache.EnemyType.Tier6C);
					break;
				default:
					break;
				}
			}
			// reset runs before EnterStage so stats are rebuilt and ImActive is false before the
			// enemy flies in.
			reset();
			StartCoroutine(EnterStage());
		}
		else
		{
            clearBrokenGunEffects();

            if (Trail != null)
            {
                Trail.Kill();
            }
            if (myMesh != null) {
                myMesh.localScale = meshLocalScale;
            }

			PanelData<DataStage>.i.EnemyList.Remove(myT);
			PanelData<DataStage>.i.CurrentEnemyCount--;
			
			// Only clears CurrentBoss if it points to this enemy, so another boss's record stays
			// in place.
			if(AiIsBoss()&&PanelData<DataStage>.i.CurrentBoss == this)
			{
				PanelData<DataStage>.i.CurrentBoss = null;
			}
			
			// The henchman flag is dropped so a pooled object comes back as a normal enemy unless
			// CreateHenchManCR marks it again.
			for(int i=0;i<AIs.Length;++i)
			{	
				AIs[i].IsHenchman = false;
			}
		}
	}

	/// <summary>
	/// Destroys every child under each proxy's GunPosition.
	/// </summary>
	private void clearBrokenGunEffects()
	{
		for (int i = 0; i < AIs.Length; i++)
		{
			if (AIs[i].GunPosition != null)
			{
				foreach (Transform gp in AIs[i].GunPosition)
				{
					if (AIs[i].transform != null)
					{
						Destroy(gp.gameObject);
					}
				}
			}
		}
	}

    /// <summary>
    /// Rebuilds stats for the current level: levels up to 10 drop by 4 with a floor of 1 (7 becomes
    /// 3, 10 becomes 6), 11–20 drop by 2 (15 becomes 13), 21–30 stay, and above 30 rise by 2 (31
    /// becomes 33).
    /// </summary>
    public virtual void reset()
    {
        int l = PanelData<DataStage>.i.CurrentLevel;
        if (l <= 10)
        {
            l = Mathf.Max(1, l - 4);
        }
        else if (l > 10 && l <= 20)
        {
            l -= 2;
        }
        else if (l > 30)
        {
            l += 2;
        }
        float baseStatsScale = BASE_STATS_SCALE;
        float baseStatsScaleElite = BASE_STATS_SCALE_ELITE;
        float baseBossLifeScale = BASE_BOSS_LIFE_SCALE;
        baseStatsScale *= BASE_STATS_SCALEDAMAGE;
        baseStatsScaleElite *= 0.85f;
        baseBossLifeScale *= 1;
        if (PanelData<DataStage>.i.Difficulty == DataStage.DifficultyMode.Hard)
        {
            baseStatsScale *= 0.9f;
            baseStatsScaleElite *= 1;
            baseBossLifeScale *= 1.15f;
        }
        else if (PanelData<DataStage>.i.Difficulty == DataStage.DifficultyMode.Insane)
        {
            baseStatsScale *= 1;
            baseStatsScaleElite *= 1.1f;
            baseBossLifeScale *= 1.35f;
        }
        LifeEnabled = false;
        ImActive = false;
        ImDead = false;

        switch (EnemyType)
        {
            case DataCache.EnemyType.BOSS_1B:
            case DataCache.EnemyType.BOSS_1C:
            case DataCache.EnemyType.BOSS_1S:
                SpecialCount = 1;
                break;
        }

        AiReset();
        // Only ordinary elites count toward MaxElite; past the cap the first proxy loses its elite
        // flag. Die lowers CurrentElite under the same condition.
        if (!AiIsBoss() && !AiIsHenchman() && AiIsElite())
        {
            if (PanelData<DataStage>.i.CurrentElite >= PanelData<DataStage>.i.MaxElite)
            {
                AIs[0].IsElite = false;
            }
            else
            {
                PanelData<DataStage>.i.CurrentElite++;
            }
        }

        // Stats come from the hangar data for the remapped level; elites then use the elite
        // multiplier with damage scale 0.2, and others the normal multiplier with 0.75.
        Data = PanelData<DataHangar>.i.getStatsDataFromStage(l, this);
        if (AiIsElite())
        {
            Data.Reset(false, baseStatsScaleElite, BASE_STATS_SCALEDAMAGE_ELITE);
        }
        else
        {
            Data.Reset(false, baseStatsScale, BASE_STATS_SCALEDAMAGE);
        }
        if (AiIsBoss())
        {
            // A boss's shield base is scaled and its current shield set to the full new value; its
            // cooldown is scaled the same way.
            Data.ShieldResistanceBase *= baseBossLifeScale;
            Data.ShieldResistance = Data.ShieldResistanceBase;
            Data.WeaponCooldownBase *= BossCooldownScale;
            Data.WeaponCooldown = Data.WeaponCooldownBase;
        }

        if (Trail != null)
        {
            Trail = null;
        }

        // Trail children left on this object are destroyed before a new trail may be taken from
        // the effect pool.
        clearBrokenTrails();

        if (AiIsBoss())
        {
            Trail = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EffectLoopBossTrail) as EffectLoop;
            Trail.Relocate(myT);
        }
        else if (AiIsElite())
        {
            Trail = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EffectLoopEliteTrail) as EffectLoop;
            Trail.Relocate(myT);
        }
		
		if(Laser != null)
		{
			switch(EnemyType)
			{
			case DataCache.EnemyType.Tier1A:
			case DataCache.EnemyType.Tier1B:
			case DataCache.EnemyType.Tier1C:
			case DataCache.EnemyType.Tier2A:
			case DataCache.EnemyType.Tier2B:
			case DataCache.EnemyType.Tier2C:
			case DataCache.EnemyType.Tier3A:
			case DataCache.EnemyType.Tier3B:
			case DataCache.EnemyType.Tier3C:
			case DataCache.EnemyType.Tier4A:
			case DataCache.EnemyType.Tier4B:
			case DataCache.EnemyType.Tier4C:
			case DataCache.EnemyType.Tier5A:
			case DataCache.EnemyType.Tier5B:
			case DataCache.EnemyType.Tier5C:
			case DataCache.EnemyType.Tier6A:
			case DataCache.EnemyType.Tier6B:
			case DataCache.EnemyType.Tier6C:
			case DataCache.EnemyType.Tier7A:
			case DataCache.EnemyType.Tier7B:
			case DataCache.EnemyType.Tier7C:
			case DataCache.EnemyType.Tier8A:
			case DataCache.EnemyType.Tier8B:
			case DataCache.EnemyType.Tier8C:
			case DataCache.EnemyType.BOSS_1A:
			case DataCache.EnemyType.BOSS_2A:
			case DataCache.EnemyType.BOSS_2B:
			case DataCache.EnemyType.BOSS_2C:
			case DataCache.EnemyType.BOSS_2S:
			case DataCache.EnemyType.BOSS_3A:
			case DataCache.EnemyType.BOSS_3B:
			case DataCache.EnemyType.BOSS_4A:
			case DataCache.EnemyType.BOSS_4S:
			case DataCache.EnemyType.BOSS_5:
				
				// Each type fires its laser from fixed proxy gun positions; types not listed keep
				// their earlier laser setup.
				Laser.Reset(new Transform[] {AIs[0].GunPosition},this,Laser.LaserTime);
				break;
			case DataCache.EnemyType.BOSS_1B:
			case DataCache.EnemyType.BOSS_1C:
			case DataCache.EnemyType.BOSS_4B:
				
				Laser.Reset(new Transform[] {AIs[0].GunPosition,AIs[1].GunPosition},this,Laser.LaserTime);
				break;
			case DataCache.EnemyType.BOSS_4C:
				
				Laser.Reset(new Transform[] {AIs[1].GunPosition,AIs[2].GunPosition},this,Laser.LaserTime);
				break;
			case DataCache.EnemyType.BOSS_1S:
			case DataCache.EnemyType.BOSS_3C:
			case DataCache.EnemyType.BOSS_3S:
				
				Laser.Reset(new Transform[] {AIs[0].GunPosition,AIs[1].GunPosition,AIs[2].GunPosition},this,Laser.LaserTime);
				break;
			}
			
		}
		
		ResetGraphics();
		UpdateUI();
		
		// The AI starts only when there is at least one proxy.
		if(AIs.Length > 0)
		{
			launchAI();
		}
	}

    private void clearBrokenTrails()
    {
        foreach (Transform c in gameObject.transform)
        {
            if (c.name.StartsWith(TrailNameId))
            {
                Destroy(c.gameObject);
            }
        }
    }

    private void launchAI()
    {
        // The AI loops are started by name, so stopAI's stops by name reach them; loops from an
        // earlier reset (a henchman is reset twice) are stopped first, so they never double.
        stopAI();
        StartCoroutine("AIManager");
    }
	
	/// <summary>
	/// Hides the life bar until the first damaging hit, and shows the elite parts only while the
	/// enemy is elite.
	/// </summary>
	public void ResetGraphics()
	{
		if(LifeBar != null)
		{
			LifeBar.gameObject.SetActiveRecursively(false);
		}
		for (int i = 0; i < EliteComponents.Length; i++)
		{
			EliteComponents[i].SetActiveRecursively(AiIsElite());
		}
	}
	
	IEnumerator EnterStage()
	{
		if(AiCanMove())
		{
			// Enemies that can move fly to a random stage point; those that cannot are active at
			// once.
			Vector3 entryPoint = PanelData<DataStage>.i.GetRandomStagePoint(BASE_ENTER_POINT_LIMIT);
			
			iTweenExtensions.MoveTo(this.gameObject,entryPoint,BASE_ENTER_TIME,0f,EaseType.easeOutQuad);
			yield return new WaitForSeconds(BASE_ENTER_TIME*BASE_ACTIVE_TIME_RATIO);
			ImActive = true;
			yield return new WaitForSeconds(BASE_ENTER_TIME*(1-BASE_ACTIVE_TIME_RATIO));
		}
		else
		{
			ImActive = true;
		}
	}
	
	/// <summary>
	/// Flies straight down below the play area, then dies once the tween time has passed.
	/// </summary>
	IEnumerator ExitStage()
	{
		Vector3 exitPoint = gameObject.transform.position;
		exitPoint.y = DataPlayer.i.GameBounds.yMin - BASE_EXIT_DISPLACEMENT;
		iTweenExtensions.MoveTo(this.gameObject,exitPoint,BASE_EXIT_TIME,0f,EaseType.easeInQuad);
		yield return new WaitForSeconds(BASE_EXIT_TIME);
		StartCoroutine(Die());
	}
	
	public override void applyHit(float Damage, Vector3 impactPoint,bool physical)
	{
		// Ignored damage skips even the hit pulse; an inactive enemy still pulses but takes no
		// damage.
		if(Data.IgnoreDamage)
		{
			return;
		}
		hitScaleEnemy();
		if(AiIsBoss())
		{
			// Boss cap: each hit is at most ShieldResistanceBase / (WeaponLevel × 75 + AI level).
			// Example: base 3000, weapon level 2 and AI level 10 give 3000 / 160 = 18.75.
			Damage = Mathf.Min(Damage, Data.ShieldResistanceBase / (DataPlayer.i.Data.WeaponLevel * 75f + AiLevel()));
		}
		Damage *= DamageReduction;
		
		if(AiIsHenchman())
		{
			Damage *= BASE_HENCHMAN_DAMAGE_REDUCTION;
		}
		
		if(!ImActive)
		{
			return;
		}
		// Bosses show life through the stage UI instead of a life bar.
		if(!LifeEnabled && !AiIsBoss())
		{
			LifeEnabled = true;
			if(LifeBar != null)
			{
				LifeBar.gameObject.SetActiveRecursively(true);
			}
		}
		
		Data.ShieldResistance -= Damage;
		
		UpdateUI();
		if(Data.ShieldResistance <= 0)
		{
			// CanDie is consumed so the kill runs only once, however many hits follow.
			if(Data.CanDie)
			{
				Data.CanDie = false;
				PlayerKill();
			}
		}
	}

	
	public virtual void hitScaleEnemy()
	{
		hitScaleOnHit();
	}
	
	void hitScaleOnHit()
	{
		// The throttle keeps rapid hits from restarting the pulse: at most one every scaleMinTime
		// seconds.
		if(myMesh != null && Time.timeSinceLevelLoad > lastScaleTime)
		{
			lastScaleTime = Time.timeSinceLevelLoad+scaleMinTime;
			hitScale = meshLocalScale * scaleRatioOnHit;
			myMesh.localScale = hitScale;
			iTweenExtensions.ScaleTo(myMesh.gameObject,meshLocalScale,0.15f,0f,EaseType.easeOutBounce);
		}
	}
	
	/// <summary>
	/// Overwrites any disruption left rather than adding to it; AIThread holds actions while it is
	/// above zero.
	/// </summary>
	public void BeenDisrupted(float time)
	{
		DisruptionLeft = time;
	}
	
	public void BeenDisrupted()
	{
		BeenDisrupted(BASE_DISRUPTION_WHEN_HIT);
	}
	
	protected void UpdateUI()
	{
		if(AiIsBoss())
		{
			PanelUI<UIStage>.UI.SetBoss(Data.FilledHull);
		}
		else if(LifeBar != null)
		{
			LifeBar.Value = Data.FilledHull;
		}
		
	}

    public void PlayerKill()
    {
        // Bosses other than the BOSS_4 family get a finishing window; everything else dies at
        // once.
        if(AiIsBoss() && EnemyType != DataCache.EnemyType.BOSS_4A && EnemyType != DataCache.EnemyType.BOSS_4B && EnemyType != DataCache.EnemyType.BOSS_4C && EnemyType != DataCache.EnemyType.BOSS_4S)
        {
            StartCoroutine(chanceToFinishMove());
        }
        else
        {
            playerHasKilledEnemy();
        }
    }


	private IEnumerator chanceToFinishMove()
	{
		setNormalMatcap();
		// For the window the player ignores damage, the laser stops, the boss is disabled for 6 s
		// (twice the window) and its tweens stop.
		DataPlayer.i.Data.IgnoreDamage = true;
		stopSpecial();
		float timeToDie = 3;
		Data.DisabledTime = timeToDie * 2;
        iTween.Stop(gameObject);
        var textEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.WarningBigger) as UIItem_TextEffect;
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossAlmostDead);
		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossChangedState);
        textEffect.transform.position = myT.position;
		canBeFinished = true;
		
		// The window counts down by ElapsedTime once per frame end, so it follows the stage clock
		// rather than real time.
		while(timeToDie > 0)
		{
			timeToDie -= PanelData<DataStage>.i.ElapsedTime;
			yield return new WaitForEndOfFrame();
		}
		if(canBeFinished)
		{
			Debug.Log("killing enemy");
			playerHasKilledEnemy();
		}
		// This runs whether or not the timer made the kill.
		PanelData<DataCinematics>.i.restorePlayerFromCinematicState();      
 	}

    public void playerHasKilledEnemy()
    {
        // Rewards and effects come first, then the Die coroutine unwinds the enemy.
        Destroyed();
        StartCoroutine(Die());
    }
	
	public virtual void Destroyed()
	{
        if(AiIsBoss())
        {
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossExploded);
        }
        else
        {
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.EnemyExploded);
        }
		// In the campaign, destroying BOSS_4S brings in BOSS_5; Die does not clear the stage for
		// that type.
		if(PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign && EnemyType == DataCache.EnemyType.BOSS_4S)
        {
			PanelData<DataCinematics>.i.spawnBoss5InCampaign();
		}
		DataPlayer.i.Data.Combo++;
			
		PanelData<DataStage>.i.KilledEnemyCount++;

		SwarmItem item = null;
		
		if(AiIsBoss())
		{
			EffectOneShoot effectItem = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.ExplosionOneShootBoss) as EffectOneShoot;
			effectItem.Reset(transform.position);
		}
		else if(AiIsElite())
		{
			EffectSprite effectItem = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.ExplosionCrossElite) as EffectSprite;
			effectItem.Reset(transform.position);
		}
		else
		{
			EffectSprite effectItem = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.ExplosionComic) as EffectSprite;
			effectItem.Reset(transform.position);
		}
		
        // A killed henchman queues a replacement for the current boss, so henchmen keep coming
        // while a boss is present.
        if (AiIsHenchman() && PanelData<DataStage>.i.CurrentBoss != null)
        {
			PanelData<DataStage>.i.CurrentBoss.CreateHenchMan(EnemyType);
		}
		
		if(!AiIsElite() && !AiIsBoss())
		{
			// Integer Random.Range excludes the upper bound: a normal enemy drops 1–3 coins, an
			// elite 1–2.
			spawnMoney(Random.Range(1,4), DataCache.BonusType.Coin);
		}
		else if(AiIsBoss())
		{
			switch (EnemyType)
			{
				case DataCache.EnemyType.BOSS_1A:
				case DataCache.EnemyType.BOSS_2A:
				case DataCache.EnemyType.BOSS_3A:
				case DataCache.EnemyType.BOSS_4A:
					spawnMoney(1, DataCache.BonusType.BossCoin);
					break;
				case DataCache.EnemyType.BOSS_1B:
				case DataCache.EnemyType.BOSS_2B:
				case DataCache.EnemyType.BOSS_3B:
				case DataCache.EnemyType.BOSS_4B:
					spawnMoney(2, DataCache.BonusType.BossCoin);
					break;
				case DataCache.EnemyType.BOSS_1C:
				case DataCache.EnemyType.BOSS_2C:
				case DataCache.EnemyType.BOSS_3C:
				case DataCache.EnemyType.BOSS_4C:
					spawnMoney(3, DataCache.BonusType.BossCoin);
					break;
				case DataCache.EnemyType.BOSS_1S:
				case DataCache.EnemyType.BOSS_2S:
				case DataCache.EnemyType.BOSS_3S:
					spawnMoney(5, DataCache.BonusType.BossCoin);
					break;
				case DataCache.EnemyType.BOSS_4S:
					spawnMoney(5, DataCache.BonusType.BossCoin);
					
					SwarmItem wingmenItem = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.BossBonus);
					wingmenItem.transform.position = transform.position;
					EnemyBonus wingmenBonus = wingmenItem.gameObject.GetComponent<EnemyBonus>();	
					wingmenBonus.reset();
					break;
				case DataCache.EnemyType.BOSS_5:
					spawnMoney(10, DataCache.BonusType.BossCoin);
					break;
			}
		}
		else
		{
			spawnMoney(Random.Range(1,3), DataCache.BonusType.EliteCoin);
		}
		
		// Bonus roll: the chance picks whether a bonus drops at all, then a second roll picks its
		// kind from the thresholds.
		float chance = BonusChance[(int)PanelData<DataStage>.i.Difficulty];
		
		if(Random.Range(0f,1f) < (AiIsElite()? chance*1.5f : chance))
		{
			float subRange = Random.Range(0f,1f);
			if(subRange < BASE_BONUS_AMMO)
			{
				item = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.SpriteAmmo);
			}
			else if(subRange < BASE_BONUS_ENGINE)
			{
				item = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.SpriteEngine);
			}
			else if(subRange < BASE_BONUS_OL)
			{
				item = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.SpriteOverload);
			}
			else if(subRange < BASE_BONUS_SHOOTING)
			{
				item = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.SpriteShooting);
			}
			else if(subRange < BASE_BONUS_WEAPON)
			{
				// At max weapon level the weapon share of the roll drops nothing.
				if(DataPlayer.i.Data.WeaponModelBase < EntityData.MaxWeaponLevel)
				{
					item = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.SpriteWeapon);
				}
				else
				{
					item = null;
				}
			}
			if(item != null)
			{
				item.transform.position = makeIntoVisiblePosition(transform.position);
				EnemyBonus bonus = item.gameObject.GetComponent<EnemyBonus>();	
				bonus.reset();
				
			}
		}
		
	}

    /// <summary>
    /// A position outside the visual bounds moves to the top bound with x clamped into the game
    /// bounds, e.g. x = 50 with xMax = 20 becomes 20.
    /// </summary>
    private Vector3 makeIntoVisiblePosition(Vector3 position)
    {
        if (PanelData<DataStage>.i.OutOfVisualBounds(position))
        {
            position.y = DataPlayer.i.TopBound;
            if (position.x < DataPlayer.i.GameBounds.xMin)
            {
                position.x = DataPlayer.i.GameBounds.xMin;
            }
            if (position.x > DataPlayer.i.GameBounds.xMax)
            {
                position.x = DataPlayer.i.GameBounds.xMax;
            }
        }
        return position;
    }
	
	/// <summary>
	/// After a finishing move counts rise by 1.5, rounded up: 1 becomes 2 and 3 becomes 5. Coins
	/// get a random horizontal push only when more than one drops.
	/// </summary>
	void spawnMoney(int coinCount, DataCache.BonusType coinType)
	{
		if(hasBeenFinished)
		{
			coinCount = Mathf.CeilToInt(coinCount * 1.5f);
		}
		for(int i=0; i<coinCount; i++)
		{
			EnemyBonus money = PanelData<DataCache>.i.Bonus.ActivateItem((int)coinType) as EnemyBonus;
			money.transform.position = makeIntoVisiblePosition(myT.position);
			money.reset();
			if(coinCount > 1)
			{
				money.addRandomHorizontalSpeed();
			}
		}
	}
	
	public virtual IEnumerator Die()
	{
		if(Trail != null)
		{
			Trail.Kill();
			Trail = null;
		}
		if(Laser != null)
		{
			Laser.Stop();
			// Death waits until a special laser shot has ended before going further.
			while(Laser.IsFiringSpecial)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		ImActive = false;
		// The rest of this body still runs, and KillDelayed starts after the stop, so it is not
		// cut off.
		StopAllCoroutines();
		iTween.Stop(gameObject);
		
		if(AiIsIndependent())
		{
			for(int i=0;i<AIs.Length;++i)
			{
				// The freed AIs go back on the body: they leave with it and serve its next life.
				AIs[i].IsIndependent = false;
				AIs[i].Reset(i);
			}
		}
		
		if(!AiIsBoss() && !AiIsHenchman() && AiIsElite())
		{
			PanelData<DataStage>.i.CurrentElite--;
		}
		
		// A boss counts as beaten only while the player is alive and the stage is playing. In the
		// campaign any boss but BOSS_4S clears the stage; in a boss battle the stage clears once
		// the beaten count equals PendingBosses.Count.
		if(AiIsBoss() && !DataPlayer.i.Data.IsDead && PanelData<DataStage>.i.IsPlaying)
		{
			PanelData<DataStage>.i.BeatenBosses++;
			if((PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign && EnemyType != DataCache.EnemyType.BOSS_4S)
				|| (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.BossBattle && PanelData<DataStage>.i.BeatenBosses == PanelData<DataStage>.i.PendingBosses.Count))
			{
				PanelData<DataStage>.i.StageIsClear = true;
				PanelData<DataStage>.i.FinishStage(false);
				PanelData<DataStage>.i.IsInBoss = false;
			}
			if(PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Survival|| PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.BossBattle)
			{
				PanelData<DataStage>.i.IsInBoss = false;
			}
		}
        if (AiIsBoss() || AiIsSuperBoss())
        {
            // Brings the camera field of view back to the user's setting after a boss.
            PanelData<DataCamera>.i.LerpCameraFovToUserMode(1f);
        }
		StartCoroutine(KillDelayed());
	}

    private IEnumerator KillDelayed()
    {
        // Kill waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        Kill();
    }
	
	public override void CollisionDetected (string gridName, Collider collider,Vector3 position)
	{
	}

    /// <summary>
    /// Started by name so stopAI can stop it. It starts one AIThread per proxy, then checks every
    /// tick until the actions run out.
    /// </summary>
    private IEnumerator AIManager()
    {
        for (int i = 0; i < AIs.Length; ++i)
        {
            StartCoroutine("AIThread", i);
        }
        while (!ImDead && AiActionsLeft() > 0)
        {
			yield return new WaitForSeconds(BASE_AI_PER_SECOND);
			// A henchman whose boss is gone hits itself with 200 times its shield; after the 0.25
			// henchman factor that is still 50 times, e.g. 40 becomes 8000, then 2000.
			if(AiIsHenchman() && PanelData<DataStage>.i.CurrentBoss == null)
			{
				applyHit(Data.ShieldResistance*200,myT.position,false);
			}
        }
        // Stops every AIThread by name, then leaves the stage.
        StopCoroutine("AIThread");
        StartCoroutine(ExitStage());
    }

    /// <summary>
    /// Each tick, an active proxy that is not firing rolls: above its AttackThresshold it attacks,
    /// otherwise it evades, and the thread waits for that coroutine to finish.
    /// </summary>
    private IEnumerator AIThread(int aiIndex)
    {
        while (AiActionsLeft() > 0)
        {
            float nextActionType = Random.Range(0f, 1f);
            if (ImActive && !AIs[aiIndex].IsFiring)
            {
                if (DisruptionLeft <= 0)
                {
                    if (nextActionType > AIs[aiIndex].AttackThresshold)
                    {
                        yield return StartCoroutine(AIs[aiIndex].Attack());
                    }
                    else
                    {
                        yield return StartCoroutine(AIs[aiIndex].Evade());
                    }
                }

                while (DisruptionLeft > 0)
                {
                    // With GameSpeed 1 and ElapsedTime 1 each step removes about 0.067, so the 0.2
                    // hit disruption lasts three steps.
                    DisruptionLeft -= BASE_AI_PER_SECOND * PanelData<DataStage>.i.GameSpeed * PanelData<DataStage>.i.ElapsedTime;
                    yield return new WaitForSeconds(BASE_AI_PER_SECOND * PanelData<DataStage>.i.GameSpeed * PanelData<DataStage>.i.ElapsedTime);
                }

                while (PanelData<DataStage>.i.GameIsPaused)
                {
                    yield return new WaitForSeconds(BASE_AI_PAUSE_TIME);
                }
            }

            yield return new WaitForSeconds(BASE_AI_PER_SECOND);
        }
    }
	
	public void CreateHenchMan(DataCache.EnemyType enemyType)
	{
		if(PanelData<DataStage>.i.Difficulty == DataStage.DifficultyMode.Hard
			|| PanelData<DataStage>.i.Difficulty == DataStage.DifficultyMode.Insane)
		{
			StartCoroutine(CreateHenchManCR(enemyType));
		}
	}
	
	/// <summary>
	/// After the wait, an enemy of the given type is taken from the pool, placed at the boss spawn
	/// point on the game depth plane, marked as a henchman on all proxies and reset again, so its
	/// stats, elite check and trail see the henchman flag.
	/// </summary>
	private IEnumerator CreateHenchManCR(DataCache.EnemyType enemyType)
	{
		yield return StartCoroutine(AIProxy.WaitForTime(BASE_HENCHMAN_SPAWN_TIME));
		SwarmItem sItem = PanelData<DataCache>.i.Enemies.ActivateItem((int)enemyType);
		sItem.Position = new Vector3(PanelData<DataStage>.i.BossSpawnPoint.position.x,PanelData<DataStage>.i.BossSpawnPoint.position.y,DataPlayer.i.GameDepthPlane);
		EnemyManager eItem = sItem.gameObject.GetComponent<EnemyManager>();
		for(int j = 0; j < eItem.AIs.Length; ++j)
		{	
			eItem.AIs[j].IsHenchman = true;
		}
		eItem.EnemyType = enemyType;
		eItem.reset();
	}
	
	public void stopShooting()
	{
		// Stops the whole AI; startShooting starts it again from scratch rather than resuming it.
		stopAI();
	}
	
	void stopAI()
	{
		StopCoroutine("AIManager");
		StopCoroutine("AIThread");
	}
	
	public void startShooting()
	{
		launchAI();
	}
	
	public void stopSpecial()
	{
		Laser.Stop();
	}
	
	/// <summary>
	/// Saves each proxy's CanMove and then clears it; restoreMovement puts the saved values back,
	/// so it needs a prior stopMovement and the same number of proxies.
	/// </summary>
	public void stopMovement()
	{
		bossMovementStatus = new bool[AIs.Length];
		for(int j = 0; j < AIs.Length; ++j)
		{	
			bossMovementStatus[j] = AIs[j].CanMove;
			AIs[j].CanMove = false;
		}
	}
	
	public void restoreMovement()
	{
		for(int j = 0; j < AIs.Length; ++j)
		{	
			AIs[j].CanMove = bossMovementStatus[j];
		}
	}
	
	/// <summary>
	/// Snapshot of each proxy's CanMove, filled by stopMovement.
	/// </summary>
	bool[] bossMovementStatus;
 
}
