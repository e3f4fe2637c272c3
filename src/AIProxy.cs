using UnityEngine;
using System.Collections;

/// <summary>
/// One brain of an enemy: it sits on a child of the enemy (EnemyManager.AIs), owns a gun position
/// and, each time the enemy's AI thread asks, runs one attack or one evasion picked for its tier
/// from HelperSkillAttack and HelperSkillEvasion. Every action spends some of ActionsLeft; when
/// all of an enemy's AIs are spent it leaves the stage. Bosses never run out.
/// </summary>
public class AIProxy : MonoBehaviour
{
	/// <summary>
	/// The tier of an AI names its rows in both skill tables, and both tables are dictionaries
	/// keyed by the enum value. HelperSkillEvasion has one row a value from Category0 to
	/// Category53; HelperSkillAttack has one row for each named tier. So each named tier takes the
	/// value of a Category row: the first 52 attack tiers, in the attack table's order, take
	/// Category0 to Category51, EnforcerTierTwo takes Category52 and Boss_1 Category53. That way a
	/// tier with one of these values finds a row in both tables. The attack table has 67 rows, more
	/// than the 54 evasion rows, and its keys must stay distinct (a duplicate key throws when the
	/// table is built), so the other 13 Enforcer variants take the values after Category53; they
	/// have no evasion row of their own and AIProxy gives them the EnforcerTierTwo row (see
	/// EvasionTier).
	/// The boss names are aliases of attack rows: BOSS_1A = Boss_1 (so DataGame.LoadCache, which
	/// looks BOSS_1A up in both tables, hits the Boss_1 attack row and the Category53 evasion row),
	/// and the four phases of the last boss take four distinct rows (EnemyManagerBoss5 switches on
	/// them), from the boss row to the strongest Enforcer row.
	/// </summary>
	public enum EnemyTierType
	{
		// Evasion rows
		Category0 = 0,
		Category1,
		Category2,
		Category3,
		Category4,
		Category5,
		Category6,
		Category7,
		Category8,
		Category9,
		Category10,
		Category11,
		Category12,
		Category13,
		Category14,
		Category15,
		Category16,
		Category17,
		Category18,
		Category19,
		Category20,
		Category21,
		Category22,
		Category23,
		Category24,
		Category25,
		Category26,
		Category27,
		Category28,
		Category29,
		Category30,
		Category31,
		Category32,
		Category33,
		Category34,
		Category35,
		Category36,
		Category37,
		Category38,
		Category39,
		Category40,
		Category41,
		Category42,
		Category43,
		Category44,
		Category45,
		Category46,
		Category47,
		Category48,
		Category49,
		Category50,
		Category51,
		Category52,
		Category53,

		// Attack rows that share an evasion row
		Dropper = Category0,
		DropperElite = Category1,
		GunGrunt = Category2,
		Taxi = Category3,
		BodyGuard = Category4,
		BodyGuardElite = Category5,
		HighClassArsenal = Category6,
		PistoleroElite = Category7,
		BoomBoomElite = Category8,
		Turret = Category9,
		Cannon = Category10,
		Citan = Category11,
		PylonElite = Category12,
		WorkerElite = Category13,
		CollectorElite = Category14,
		SecretPolice = Category15,
		SecretPoliceElite = Category16,
		TacticalAgent = Category17,
		Judge = Category18,
		EliteHunter = Category19,
		MegaShield = Category20,
		Bringer = Category21,
		DroneElite = Category22,
		BladeMaster = Category23,
		ComandoAlpha = Category24,
		Challenger = Category25,
		NormalSoldier = Category26,
		RankedSoldier = Category27,
		Thug = Category28,
		ThugElite = Category29,
		Gunslinger = Category30,
		SyncedSoldier = Category31,
		SyncedSoldierElite = Category32,
		Marksman = Category33,
		MarksmanElite = Category34,
		Veteran = Category35,
		VeteranElite = Category36,
		Sergeant = Category37,
		SergeantElite = Category38,
		Captain = Category39,
		CaptainElite = Category40,
		Commander = Category41,
		Gunner = Category42,
		Brawler = Category43,
		BrawlerElite = Category44,
		GunnerElite = Category45,
		Bouncer = Category46,
		BouncerElite = Category47,
		HeavyGunner = Category48,
		Bruiser = Category49,
		BruiserElite = Category50,
		SyncedCommander = Category51,
		EnforcerTierTwo = Category52,
		Boss_1 = Category53,

		// Attack rows past the evasion rows: they evade with the EnforcerTierTwo row
		EnforcerTierTwoElite,
		EnforcerTierThree,
		EnforcerTierThreeElite,
		EnforcerTierThreeSynced,
		EnforcerTierFour,
		EnforcerTierFourSynced,
		EnforcerTierFourElite,
		EnforcerTierFive,
		EnforcerTierFiveSynced,
		EnforcerTierFiveElite,
		EnforcerTierThreeLeader,
		EnforcerTierFourLeader,
		EnforcerTierFiveLeader,

		// Bosses
		BOSS_1A = Boss_1,
		BOSS_5A = Boss_1,
		BOSS_5B = EnforcerTierFourLeader,
		BOSS_5C = EnforcerTierFiveLeader,
		BOSS_5S = EnforcerTierFive,
	}

	/// <summary>
	/// AttackThresshold starts here. After an attack it rises by the attack's category value
	/// (0.15, 0.25 or 0.35), so an evasion becomes likelier; after an evasion it drops by the
	/// evasion's value, so an attack becomes likelier.
	/// </summary>
	private const float BASE_ATTACK_THRESSHOLD = 0.5f;
	/// <summary>
	/// Actions an AI gets on each Reset: 10, plus 0.1 for each stage level.
	/// </summary>
	private const float BASE_ACTIONS = 10f;
	private const float BASE_ACTIONS_PER_LEVEL = 0.1f;
	/// <summary>
	/// Longest stage time an AI waits for the other AIs of its enemy to join a synced attack; after
	/// it, the AI fires alone.
	/// </summary>
	private const float BASE_SYNC_MAX_WAIT = 3f;
	/// <summary>
	/// An AI that cannot move spends an evasion waiting this long instead.
	/// </summary>
	private const float BASE_IDLE_TIME = 0.5f;

	/// <summary>
	/// Raised by EnemyManager.SetSyncedAttack; AIs that wait for a synced attack only fire it while
	/// it is raised. Shared by every enemy.
	/// </summary>
	public static bool CanExecuteSync = true;

	public EnemyManager myOwner;
	public Transform GunPosition;
	public EnemyTierType EnemyTier;
	public bool CanMove = true;
	public bool IsBoss;
	public bool IsSuperBoss;
	public bool IsElite;
	public bool IsHenchman;
	public bool IsIndependent;

	private bool isEliteOnSpawn;
	private bool hasSpawnFlags;
	private Transform spawnParent;
	private Vector3 spawnPosition;
	private Quaternion spawnRotation;

	public float ActionsLeft { get; private set; }

	public float AttackThresshold { get; private set; }

	/// <summary>
	/// The slot of this AI in its owner's AIs.
	/// </summary>
	public int Index { get; private set; }

	/// <summary>
	/// The stage level the AI was reset at; it scales the attack and evasion patterns.
	/// </summary>
	public int Level { get; private set; }

	public bool IsFiring { get; private set; }

	public bool IsFiringLaser { get; private set; }

	public bool IsTargetting { get; set; }

	public bool IsChasing { get; set; }

	/// <summary>
	/// True while this AI waits for, or fires, a synced attack.
	/// </summary>
	public bool SyncOn { get; set; }

	/// <summary>
	/// The synced attack this AI has to join, or None.
	/// </summary>
	public HelperSkillAttack.AttackType SyncAttack { get; set; }

	/// <summary>
	/// Readies the AI for a new life of its enemy, in slot index. The elite flag goes back to the
	/// value it had at the first spawn (EnemyManager may clear it to respect the stage's elite
	/// cap). An independent AI is taken off its enemy, so it moves on its own; one that is no longer
	/// independent goes back where it was at the first spawn.
	/// </summary>
	public void Reset(int index)
	{
		Index = index;
		if (!hasSpawnFlags)
		{
			isEliteOnSpawn = IsElite;
			spawnParent = transform.parent;
			spawnPosition = transform.localPosition;
			spawnRotation = transform.localRotation;
			hasSpawnFlags = true;
		}
		IsElite = isEliteOnSpawn;
		Level = PanelData<DataStage>.i.CurrentLevel;
		ActionsLeft = BASE_ACTIONS + Level * BASE_ACTIONS_PER_LEVEL;
		AttackThresshold = BASE_ATTACK_THRESSHOLD;
		IsFiring = false;
		IsFiringLaser = false;
		IsTargetting = false;
		IsChasing = false;
		SyncOn = false;
		SyncAttack = HelperSkillAttack.AttackType.None;
		if (IsIndependent && transform.parent != null)
		{
			transform.parent = null;
		}
		else if (!IsIndependent && transform.parent != spawnParent)
		{
			transform.parent = spawnParent;
			transform.localPosition = spawnPosition;
			transform.localRotation = spawnRotation;
		}
	}

	/// <summary>
	/// The object the patterns move: the AI itself once independent, else its enemy.
	/// </summary>
	private GameObject movingObject
	{
		get
		{
			return IsIndependent ? gameObject : myOwner.gameObject;
		}
	}

	/// <summary>
	/// The tier used for the evasion table: tiers past its last row evade with the EnforcerTierTwo
	/// row (see EnemyTierType).
	/// </summary>
	private EnemyTierType EvasionTier
	{
		get
		{
			if ((int)EnemyTier > (int)EnemyTierType.Category53)
			{
				return EnemyTierType.EnforcerTierTwo;
			}
			return EnemyTier;
		}
	}

	/// <summary>
	/// Runs one attack: a pending synced attack first, else one picked for the tier. A synced
	/// attack is shared with the other AIs of the enemy when there are any; a lone AI fires it
	/// alone.
	/// </summary>
	public IEnumerator Attack()
	{
		if (SyncAttack != HelperSkillAttack.AttackType.None)
		{
			yield return StartCoroutine(SyncedAttack());
			yield break;
		}

		HelperSkillAttack.SkillCategory category = HelperSkillAttack.GetRandomAttackSkillCategory(IsElite, EnemyTier);
		HelperSkillAttack.AttackType attack = HelperSkillAttack.GetRandomAttackSkill(EnemyTier, category);
		AttackThresshold = Mathf.Clamp01(BASE_ATTACK_THRESSHOLD + HelperSkillAttack.GetRandomAttackThresshold(EnemyTier, category));

		if (HelperSkillAttack.IsSyncedAttack(attack) && myOwner.AIs.Length > 1 && myOwner.SetSyncedAttack(attack))
		{
			yield return StartCoroutine(SyncedAttack());
			yield break;
		}

		yield return StartCoroutine(ExecuteAttack(attack));
	}

	/// <summary>
	/// Runs one evasion picked for the tier. An AI that has a synced attack to join joins it
	/// instead, and one that cannot move only waits.
	/// </summary>
	public IEnumerator Evade()
	{
		if (SyncAttack != HelperSkillAttack.AttackType.None)
		{
			yield return StartCoroutine(SyncedAttack());
			yield break;
		}

		EnemyTierType tier = EvasionTier;
		HelperSkillEvasion.SkillCategory category = HelperSkillEvasion.GetRandomEvasionSkillCategory(IsElite, tier);
		HelperSkillEvasion.JumpType jump = HelperSkillEvasion.GetRandomEvasionSkill(tier, category);
		AttackThresshold = Mathf.Clamp01(BASE_ATTACK_THRESSHOLD - HelperSkillEvasion.GetRandomEvasionThresshold(tier, category));

		PanelData<DataStage>.i.Log(string.Format("{0} evades: {1}", myOwner.EnemyType, jump));
		if (CanMove)
		{
			yield return StartCoroutine(HelperSkillEvasion.ExecuteJump(this, movingObject, jump, Level, true));
		}
		else
		{
			yield return StartCoroutine(WaitForTime(BASE_IDLE_TIME));
		}
		SpendActions(HelperSkillEvasion.GetEvasionActionCost(jump));
	}

	/// <summary>
	/// Joins the synced attack: waits until every AI of the enemy has joined (or the wait runs
	/// out), then fires it.
	/// </summary>
	private IEnumerator SyncedAttack()
	{
		SyncOn = true;
		float waitTime = BASE_SYNC_MAX_WAIT;
		while (!(CanExecuteSync && myOwner.AiIsSynced()) && waitTime > 0f)
		{
			yield return new WaitForEndOfFrame();
			waitTime -= PanelData<DataStage>.i.ElapsedTime;
		}
		HelperSkillAttack.AttackType attack = SyncAttack;
		SyncAttack = HelperSkillAttack.AttackType.None;
		if (attack != HelperSkillAttack.AttackType.None)
		{
			yield return StartCoroutine(ExecuteAttack(attack));
		}
		SyncOn = false;
	}

	private IEnumerator ExecuteAttack(HelperSkillAttack.AttackType attack)
	{
		IsFiring = true;
		PanelData<DataStage>.i.Log(string.Format("{0} attacks: {1}", myOwner.EnemyType, attack));
		IsFiringLaser = attack == HelperSkillAttack.AttackType.Laser || attack == HelperSkillAttack.AttackType.LaserFan;
		// Elites fire each pattern twice.
		yield return StartCoroutine(HelperSkillAttack.ExecuteAttack(this, movingObject, attack, Level, IsElite));
		SpendActions(HelperSkillAttack.GetAttackActionCost(attack));
		IsFiring = false;
		IsFiringLaser = false;
		IsTargetting = false;
		IsChasing = false;
	}

	private void SpendActions(float cost)
	{
		if (!myOwner.AiIsBoss())
		{
			ActionsLeft -= cost;
		}
	}

	/// <summary>
	/// Waits timeToWait seconds of stage time: slowed with the game speed and stopped while paused.
	/// It always gives up at least one frame, so a wait of 0 still spreads work over frames.
	/// </summary>
	public static IEnumerator WaitForTime(float timeToWait)
	{
		do
		{
			yield return new WaitForEndOfFrame();
			if (!PanelData<DataStage>.i.GameIsPaused)
			{
				timeToWait -= PanelData<DataStage>.i.ElapsedTime;
			}
		}
		while (timeToWait > 0f);
	}
}
