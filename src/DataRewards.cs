/*
 * Computes the money reward for a finished run from the state held by DataStage, DataPlayer and
 * DataHangar, and adds it to the bank. UpdateStageStatus is the entry point. It works out ratios
 * and money for each part according to the game type, records them as labeled rows, and pays the
 * sum of each row's value times its multiplier. For a cleared campaign stage it also saves clear
 * and perfect flags, unlocks the following stages, extra stages in world index 4 and skills. It
 * then starts a coroutine that shows the unlock dialogs one after another. showingMessageFlag
 * links that coroutine to the dialog response handlers, so the skill dialog waits until the stage
 * dialog has been answered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

//=====================================================================
//
//  D ATA   P A N E L
//
//---------------------------------------------------------------------
public class DataRewards : PanelData<DataRewards> {

	/// <summary>
	/// One displayed reward line. The payout adds Value times Multiplier for every row, and HasStar
	/// marks a campaign ratio that reached 100% on a cleared stage.
	/// </summary>
	public struct RewardStatus {
		public string Label;
		public decimal Value;
		public float Multiplier;
		public bool HasStar;
	};

	//-------------------------------------------------------------
	//  localization keys
	//-------------------------------------------------------------
	private const string KEY_REWARD_ITEM_CLEAR = "REWARD_ITEM_CLEAR";
	private const string KEY_REWARD_ITEM_COINS = "REWARD_ITEM_COINS";
	private const string KEY_REWARD_ITEM_COINS_SIMPLE = "REWARD_ITEM_COINS_SIMPLE";
	private const string KEY_REWARD_ITEM_KILLS = "REWARD_ITEM_KILLS";
	private const string KEY_REWARD_ITEM_HULL = "REWARD_ITEM_HULL";
	private const string KEY_REWARD_ITEM_BOSSES = "REWARD_ITEM_BOSSES";
	private const string KEY_REWARD_ITEM_BEGINNER = "REWARD_ITEM_BEGINNER";
	private const string KEY_REWARD_ITEM_DIFFICULTY = "REWARD_ITEM_DIFFICULTY";
	private const string KEY_REWARD_ITEM_CLEARX = "REWARD_ITEM_CLEARX";
	private const string KEY_REWARD_ITEM_KILLSX = "REWARD_ITEM_KILLSX";
	private const string KEY_REWARD_NEWSTAGE_TITLE = "REWARD_NEWSTAGE_TITLE";
	private const string KEY_REWARD_NEWSTAGE_MESSAGE = "REWARD_NEWSTAGE_MESSAGE";
	private const string KEY_REWARD_NEWSTAGE_CONTINUE = "REWARD_NEWSTAGE_CONTINUE";
	private const string KEY_REWARD_NEWSTAGE_HANGAR = "REWARD_NEWSTAGE_HANGAR";
	private const string KEY_REWARD_NEWSKILL_TITLE = "REWARD_NEWSKILL_TITLE";
	private const string KEY_REWARD_NEWSKILL_MESSAGE = "REWARD_NEWSKILL_MESSAGE";
	private const string KEY_REWARD_NEWSKILL_CONTINUE = "REWARD_NEWSKILL_CONTINUE";
	private const string KEY_REWARD_NEWSKILL_HANGAR = "REWARD_NEWSKILL_HANGAR";

	//-------------------------------------------------------------
	//  configuration vars
	//-------------------------------------------------------------
	public float BaseCompleteReward = 0.1f;
	/// <summary>
	/// Used by Survival for each level gained beyond the first, and, cut to a quarter, as the
	/// BossBattle clear reward.
	/// </summary>
	public float BaseCompletedExtra = 0.075f;
	
	public float BaseReward = 0.05f;
	public float RewardForFirstClear = 0.75f;
  public float RewardForClear = 0.35f;
	public float RewardForBeginner = 0.05f;
	public float RewardForBoss = 0.2f;
	public float RewardForCoins = 0.2f;
	public float RewardForKills = 0.1f;
	public float RewardForHull = 0.15f;
	public float RewardForDifficulty = 0.1f;
	/// <summary>
	/// Replaces the multiplier of 1 on a campaign kill, coin or hull row when that row earned its
	/// star.
	/// </summary>
	public int PerfectMultiplier = 2;

  /// <summary>
  /// Indexed by (int)Difficulty for the difficulty row only, so that cast must stay within 0..3.
  /// </summary>
  public float[] DifficultyMultiplier = new float[] {1,1,1.1f,1.5f};
	/// <summary>
	/// Number of stages after the cleared one that are enabled, counting across world boundaries.
	/// </summary>
	public int StageNumberToUnlock = 3;
  
	//-------------------------------------------------------------
	//  locals
	//-------------------------------------------------------------
  public StageData StageData;
  /// <summary>
  /// Level comes from DataStage, and InitialLevel from hangar stats. In Survival, Level -
  /// InitialLevel - 1 counts the levels gained.
  /// </summary>
  public int Level;
  public int InitialLevel;
  
  /// <summary>
  /// Zero-based world and stage, taken as DataStage's values minus one. During the unlock loop they
  /// are advanced, so afterwards they no longer name the stage that was played.
  /// </summary>
  private int CurrentWorld;
  private int CurrentStage;

  private decimal TotalMoney;
  private decimal BaseMoney;
  public bool StageIsClear;
  private bool PlayerIsBeginner;
  private float CompletionRatio;

  public float CoinRatio;
  public float KillRatio;
  public float HullRatio;
  public bool CoinStar;
  public bool KillStar;
  public bool HullStar;
  private decimal ClearMoney;
  private decimal CoinMoney;
  private decimal HullMoney;
  private decimal KillMoney;
  private decimal BossMoney;
  private decimal BeginnerMoney;
  private decimal DifficultyMoney;

  /// <summary>
  /// Set while an unlock dialog is open. Cleared by newStageResponseC and newSkillResponseC so that
  /// showUnlockMessages can go on.
  /// </summary>
  private bool showingMessageFlag;

  /// <summary>
  /// The same list instance is returned by every call to UpdateStageStatus, so a caller that keeps
  /// it will see it cleared and refilled on the next call.
  /// </summary>
  private List<RewardStatus> RewardRows = new List<RewardStatus>();

	//-------------------------------------------------------------
	//  public methods
	//-------------------------------------------------------------

  public bool nextStageIsUnlocked()
  {
    // Converts to zero-based indices, then steps one stage forward with wrap-around. For example,
    // DataStage world 2, stage 10 gives w=1, s=9, which becomes w=2, s=0.
    int w = PanelData<DataStage>.i.CurrentWorld - 1;
    int s = PanelData<DataStage>.i.CurrentStage - 1;

    s++;
    if (s>9) {
      s = 0;
      w++;
    }

    // The stage after world index 3, stage 9 is reported as locked without loading anything.
    if (w == 4 && s == 0) {
      // Off-limits! ..for now
      return false;
    }

    Log (string.Format ("Checking stage status [{0}-{1}]", w, s));
    return StageData.Load (w, s).Enabled;
  }

  /// <summary>
  /// Works out every reward part, fills RewardRows, then saves stage data, unlocks content and
  /// starts the dialog coroutine for campaign clears. It ends by depositing the total. Each call
  /// deposits again, so it should run once per finished run.
  /// </summary>
  public List<RewardStatus> UpdateStageStatus()
  {
    Log ("Cleaning previous rewards");
    RewardRows.Clear ();
    RewardRows.TrimExcess ();

    System.GC.Collect (0);

    //  boring calculations
    Log ("Calculating stage status");
    Level = PanelData<DataStage>.i.CurrentLevel;
    InitialLevel = PanelData<DataHangar>.i.GetStageLevelFromHangarStats (false);

    CurrentWorld = PanelData<DataStage>.i.CurrentWorld - 1;
    CurrentStage = PanelData<DataStage>.i.CurrentStage - 1;
    
    CompletionRatio = Mathf.Clamp01((PanelData<DataStage>.i.StageMaxLength - PanelData<DataStage>.i.StageLength) / PanelData<DataStage>.i.StageMaxLength);

    if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign) {
      // StageData is only reloaded for Campaign. The other modes leave whatever the field already
      // held.
      StageData = PanelData<DataStage>.i.GetCurrentStageData ();
    }

    if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Survival) {

      // A Survival run counts as clear only when Level is at least InitialLevel + 2. For example,
      // InitialLevel 12 needs Level 14.
      StageIsClear = (Level > InitialLevel + 1);

    } else {

      // Campaign and BossBattle count as clear when the player neither died nor fled.
      StageIsClear = !PanelData<DataStage>.i.hasDied && !PanelData<DataStage>.i.hasFleed;

    }
    PlayerIsBeginner = (InitialLevel <= 10);
  
    // GetBaseMoneyForStage already multiplies by BaseCompleteReward, so the rate is applied again
    // here. With a stat price of 10000, the base is 1000, and BaseMoney is 100 when clear or 50
    // when not.
    BaseMoney = GetBaseMoneyForStage (Level) * (decimal)(StageIsClear ? BaseCompleteReward : BaseReward);
    Log ("Calculating base money: " + BaseMoney.ToString ("N0"));

    switch (PanelData<DataStage>.i.CurrentGameType) {
    case DataStage.GameType.Campaign:
      Log ("Starting Campaign reward calculations...");

      if (StageIsClear) {
        // StageData.Clear is read before this run updates it, which is what tells a repeat clear
        // at 0.35 from a first clear at 0.75.
        if (StageData.Clear) {
          ClearMoney = BaseMoney * (decimal)RewardForClear;
          Log ("Stage has been cleared");
        } else {
          ClearMoney = BaseMoney * (decimal)RewardForFirstClear;
          Log ("Stage has been cleared for the first time");
        }
      } else {
        // A failed run gets the repeat-clear rate scaled by how far the player got. For example,
        // BaseMoney 100 and ratio 0.5 give 17.5.
        ClearMoney = BaseMoney * (decimal)RewardForClear * (decimal)CompletionRatio;
        Log ("Player has failed clearing the stage");
      }
      Log ("Clear money: " + ClearMoney.ToString ("N0"));

      // The denominator is at least 1, so a stage with no coins gives a ratio of 0 or 1 instead of
      // a division by zero.
      CoinRatio = Mathf.Clamp01((float)DataPlayer.i.Data.Money / (float)Mathf.Max(1,PanelData<DataStage>.i.AvaliableCoin));
      // Flooring to three decimals keeps a near-complete ratio such as 0.9996 at 0.999, so the
      // star needs an exact full result.
      CoinRatio = Mathf.Floor (CoinRatio * 1000) / 1000;
      // The coin row pays the amount of money collected as is, not a share of BaseMoney.
      CoinMoney = (decimal)DataPlayer.i.Data.Money;

      // A star is possible only on a cleared stage, so failed runs never earn the perfect
      // multiplier.
      CoinStar = StageIsClear && CoinRatio == 1f;
      Log ("Coin ratio: " + CoinRatio.ToString ("P0") + " money: " + CoinMoney.ToString ("N0"));

      KillRatio = Mathf.Clamp01((float)PanelData<DataStage>.i.KilledEnemyCount / (float)Mathf.Max(1,PanelData<DataStage>.i.SpawnedEnemyCount));
      KillRatio = Mathf.Floor (KillRatio * 1000) / 1000;
      KillMoney = BaseMoney * (decimal)RewardForKills * (decimal)KillRatio;

      KillStar = StageIsClear && KillRatio == 1f;
      Log ("Kill ratio: " + KillRatio.ToString ("P0") + " money: " + KillMoney.ToString ("N0"));

      // Hull fill is used as the ratio directly, with no clamp, and floored like the others.
      HullRatio = DataPlayer.i.Data.FilledHull;
      HullRatio = Mathf.Floor (HullRatio * 1000) / 1000;
      HullMoney = BaseMoney * (decimal)RewardForHull * (decimal)HullRatio;

      HullStar = StageIsClear && HullRatio == 1f;
      Log ("Hull ratio: " + HullRatio.ToString ("P0") + " money: " + HullMoney.ToString ("N0"));

      // Each beaten boss is worth GetBossMoneyForStage at the current level.
      BossMoney = GetBossMoneyForStage (Level) * (decimal)PanelData<DataStage>.i.BeatenBosses;
      Log ("Boss count: " + PanelData<DataStage>.i.BeatenBosses.ToString () + " money: " + BossMoney.ToString ("N0"));

      BeginnerMoney = BaseMoney * (decimal)(PlayerIsBeginner ? RewardForBeginner : 0f);
      Log ("Beginner money: " + BeginnerMoney.ToString ("N0"));

      // On a failed run the clear money was already scaled at the failure branch, and boss money
      // is left whole.
      if (!StageIsClear) {
        Log ("Stage has not been cleared, applying penalty to ratio rewards");
        CoinMoney *= (decimal)CompletionRatio;
        KillMoney *= (decimal)CompletionRatio;
        HullMoney *= (decimal)CompletionRatio;
        BeginnerMoney *= (decimal)CompletionRatio;
      }

      // This subtotal only feeds DifficultyMoney. TotalMoney is rebuilt from the rows later.
      TotalMoney = ClearMoney + CoinMoney + KillMoney + HullMoney + BossMoney + BeginnerMoney;
      Log ("Subtotal: " + TotalMoney.ToString ("N0"));

      // For example, a subtotal of 1000 gives 100 here. Its row multiplier is looked up from
      // DifficultyMultiplier, so index 3 pays 150.
      DifficultyMoney = TotalMoney * (decimal)RewardForDifficulty;
      Log ("Difficulty base money: " + DifficultyMoney.ToString ("N0"));

      Log ("Adding reward rows...");


			RewardRows.Add (new RewardStatus {
				Label = Localization.instance.Get (KEY_REWARD_ITEM_CLEAR),
				Value = ClearMoney,
				Multiplier = 1});
			RewardRows.Add (new RewardStatus {
				HasStar = KillStar,
				Label = string.Format (Localization.instance.Get (KEY_REWARD_ITEM_KILLS), KillRatio),
				Value = KillMoney,
				Multiplier = KillStar ? PerfectMultiplier : 1});
			RewardRows.Add (new RewardStatus {
				HasStar = CoinStar,
				Label = string.Format (Localization.instance.Get (KEY_REWARD_ITEM_COINS), CoinRatio),
				Value = CoinMoney,
				Multiplier = CoinStar ? PerfectMultiplier : 1});
			RewardRows.Add (new RewardStatus {
				HasStar = HullStar,
				Label = string.Format (Localization.instance.Get (KEY_REWARD_ITEM_HULL), HullRatio),
				Value = HullMoney,
				Multiplier = HullStar ? PerfectMultiplier : 1});
			RewardRows.Add (new RewardStatus {
				Label = string.Format (Localization.instance.Get (KEY_REWARD_ITEM_BOSSES), PanelData<DataStage>.i.BeatenBosses),
				Value = BossMoney,
				Multiplier = 1});

			// The beginner row exists only for players whose InitialLevel is 10 or less, so the
			// row count changes with it.
			if (PlayerIsBeginner) {
				RewardRows.Add(new RewardStatus {
					Label = Localization.instance.Get(KEY_REWARD_ITEM_BEGINNER),
					Value = BeginnerMoney,
					Multiplier = 1});
			}
			
			RewardRows.Add (new RewardStatus {
				Label = Localization.instance.Get(KEY_REWARD_ITEM_DIFFICULTY),
				Value = DifficultyMoney,
				Multiplier = DifficultyMultiplier[(int)PanelData<DataStage>.i.Difficulty]});
			
			Log("Rewards added");

      Log("Updating stage status...");
      // Flags are only ever set to true here. A later, worse run never clears an earned star.
      if (StageIsClear) {
        StageData.Clear = StageIsClear;

        if (CoinStar) {
          StageData.PerfectCoins = true;
        }

        if (KillStar) {
          StageData.PerfectKill = true;
        }

        if (HullStar) {
          StageData.PerfectHull = true;
        }

        StageData.Save(); // avoid saving full XML file multiple times
        
        Log(string.Format("Stage status-> Clear [{0}] CoinStar [{1}] KillStar [{2}] HullStar [{3}]",StageIsClear,CoinStar,KillStar,HullStar));

        Log("Unlocking next stages...");
        // For example, clearing world 0, stage 8 enables 0-9, 1-0 and 1-1. The loop stops once the
        // world index passes 3.
        for (int i = 0; i < StageNumberToUnlock; i++) {
          
          CurrentStage++;
          if (CurrentStage > 9) {
            CurrentStage -= 10;
            CurrentWorld++;
          }

          if (CurrentWorld > 3) {
            break;
          }

          Log(string.Format ("Unlocking stage [{0}-{1}]", CurrentWorld, CurrentStage));
          StageData nextStage = StageData.Load (CurrentWorld, CurrentStage);
          nextStage.Enabled = true;
          nextStage.Save();
        }

        Log("Unlocking extra stages...");
       
        int[] extraStages = null;
        List<SkillData.SkillType> unlockedSkills = new List<SkillData.SkillType>();
        // Levels 9, 19, 29 and 39 each unlock one extra stage and challenge. Levels 10, 20 and 30
        // each try one skill, and level 40 unlocks two extra stages and tries a skill.
        switch (Level) {
        case 9:
          extraStages = new int[]{0};
          PanelData<DataMap>.i.addNewUnlockedChallenge(0);
          break;
        case 10:
          unlockSkillIfMeetsAllCriterias (SkillData.SkillType.Laser3, ref unlockedSkills);
          break;
        case 19:
          extraStages = new int[]{1};
          PanelData<DataMap>.i.addNewUnlockedChallenge(1);
          break;
        case 20:
          unlockSkillIfMeetsAllCriterias (SkillData.SkillType.Multi4, ref unlockedSkills);
          break;
        case 29:
          extraStages = new int[]{2};
          PanelData<DataMap>.i.addNewUnlockedChallenge(2);
          break;
        case 30:
          unlockSkillIfMeetsAllCriterias (SkillData.SkillType.ShieldCompatible, ref unlockedSkills);
          break;
        case 39:
          extraStages = new int[]{3};
          PanelData<DataMap>.i.addNewUnlockedChallenge(3);
          break;
        case 40:
          extraStages = new int[]{4,5};
          PanelData<DataMap>.i.addNewUnlockedChallenge(4);
          PanelData<DataMap>.i.addNewUnlockedChallenge(5);
          unlockSkillIfMeetsAllCriterias (SkillData.SkillType.Autocharge, ref unlockedSkills);
          
          break;
        }

        // temp logic to unlock skills
        if (DataMap.hasCompletedCampaign()) {
          // These two checks run on every campaign clear, whatever the level.
          unlockSkillIfMeetsAllCriterias (SkillData.SkillType.ForceMeteors, ref unlockedSkills);
        }
        if (DataMap.hasAllCampaignMedals()) {
			    unlockSkillIfMeetsAllCriterias (SkillData.SkillType.MoneyBoost, ref unlockedSkills);
        }
        
        // The dialog appears only if at least one extra stage was still disabled, so replaying a
        // level that was already unlocked shows nothing.
        bool showSuccessUnlockMessage = false;
        if (extraStages != null) {
          for (int i = 0; i < extraStages.Length; i++) {
            Log (string.Format("Unlocking extra stage [4-{0}]",extraStages[i]));
            StageData extraStage = StageData.Load (4, extraStages[i]);
            if (!extraStage.Enabled)
              showSuccessUnlockMessage = true;
            extraStage.Enabled = true;
            extraStage.Save();
          }
        } else
          Log ("No extra stages unlocked");

        // The skill dialog is requested only when unlockSkillIfMeetsAllCriterias added at least
        // one skill to the list.
        StartCoroutine (showUnlockMessages (showSuccessUnlockMessage, (unlockedSkills.Count > 0)));
        
      }
      // Flush runs for every campaign result, cleared or not.
      StageData.Flush ();
      Log("StageData saved");
      
      break;
    case DataStage.GameType.Survival:
      
      Log("Starting Survival reward calculations...");

      // Pays a share of BaseMoney for each level gained beyond the first. For example,
      // InitialLevel 5 and Level 9 give 3 levels, so BaseMoney × 0.075 × 3.
      ClearMoney = BaseMoney * (decimal)BaseCompletedExtra * (decimal)(Level - InitialLevel - 1);
      CoinMoney = (decimal)DataPlayer.i.Data.Money;

      // Kills are counted in hundreds with no clamp. For example, 250 kills give a ratio of 2.5.
      KillRatio = (float)PanelData<DataStage>.i.KilledEnemyCount / 100f;
      KillMoney = BaseMoney * (decimal)RewardForKills * (decimal)KillRatio;

      BossMoney = GetBossMoneyForStage (Level) * (decimal)PanelData<DataStage>.i.BeatenBosses;
      
      // Coin money is left out of the subtotal that scales the difficulty bonus, but it still gets
      // its own row.
      TotalMoney = ClearMoney + KillMoney + BossMoney;

      DifficultyMoney = TotalMoney * (decimal)RewardForDifficulty;

      Log(string.Format("Survival money-> Clear [{0}] Money [{4}] Kill [{1}] Boss [{2}] Difficulty [{3}]",ClearMoney,KillMoney,BossMoney,DifficultyMoney,CoinMoney));

      Log("Adding reward rows...");
      RewardRows.Add (new RewardStatus {
				Label = string.Format(
          Localization.instance.Get (KEY_REWARD_ITEM_CLEARX),
          (Level - InitialLevel - 1)
          ),
				Value = ClearMoney,
				Multiplier = 1});
			RewardRows.Add (new RewardStatus {
				Label = Localization.instance.Get (KEY_REWARD_ITEM_COINS_SIMPLE),
				Value = CoinMoney,
				Multiplier = 1});
			RewardRows.Add (new RewardStatus {
				Label = string.Format(
         Localization.instance.Get (KEY_REWARD_ITEM_KILLSX),
          PanelData<DataStage>.i.KilledEnemyCount
          ),
				Value = KillMoney,
				Multiplier = 1});
			RewardRows.Add (new RewardStatus {
				Label = string.Format (Localization.instance.Get (KEY_REWARD_ITEM_BOSSES), PanelData<DataStage>.i.BeatenBosses),
				Value = BossMoney,
				Multiplier = 1});

			RewardRows.Add (new RewardStatus {
				Label = Localization.instance.Get(KEY_REWARD_ITEM_DIFFICULTY),
				Value = DifficultyMoney,
				Multiplier = DifficultyMultiplier[(int)PanelData<DataStage>.i.Difficulty]});
      Log("Rewards added");
      break;
    case DataStage.GameType.BossBattle:

      Log("Starting BossBattle reward calculations...");

      // Any beaten boss earns a flat quarter of BaseMoney × BaseCompletedExtra. No boss earns
      // nothing.
      ClearMoney = ( PanelData<DataStage>.i.BeatenBosses > 0 ? BaseMoney * (decimal)BaseCompletedExtra : 0 ) * 0.25m;
      CoinMoney = (decimal)DataPlayer.i.Data.Money;

      // BossBattle values bosses by InitialLevel, not the reached level, at half rate each.
      BossMoney = GetBossMoneyForStage (InitialLevel) * PanelData<DataStage>.i.BeatenBosses * 0.5m;
      
      TotalMoney = ClearMoney + BossMoney;

      DifficultyMoney = TotalMoney * (decimal)RewardForDifficulty;

      Log(string.Format("BossBattle money-> Clear [{0}] Boss [{1}] Difficulty [{2}]",ClearMoney,BossMoney,DifficultyMoney));

      Log("Adding reward rows...");

      RewardRows.Add (new RewardStatus {
				Label = Localization.instance.Get(KEY_REWARD_ITEM_CLEAR),
				Value = ClearMoney,
				Multiplier = 1});
			RewardRows.Add (new RewardStatus {
				Label = Localization.instance.Get(KEY_REWARD_ITEM_COINS_SIMPLE),
				Value = CoinMoney,
				Multiplier = 1});
			RewardRows.Add (new RewardStatus {
				Label = string.Format(Localization.instance.Get(KEY_REWARD_ITEM_BOSSES), PanelData<DataStage>.i.BeatenBosses),
				Value = BossMoney,
				Multiplier = 1});
			RewardRows.Add (new RewardStatus {
				Label = Localization.instance.Get(KEY_REWARD_ITEM_DIFFICULTY),
				Value = DifficultyMoney,
				Multiplier = DifficultyMultiplier[(int)PanelData<DataStage>.i.Difficulty]});
      Log("Rewards added");

      break;
    default:
      break;
    }

    Log("Calculating final reward...");
    // The final payout is rebuilt from the rows. For example, rows of 100×1 and 50×2 give 200.
    TotalMoney = 0;
    for (int i = 0; i < RewardRows.Count; i++)
    {
      TotalMoney += RewardRows[i].Value * (decimal)RewardRows[i].Multiplier;
      Log(string.Format("Adding: {0} x {1}",RewardRows[i].Value.ToString("N0"), RewardRows[i].Multiplier.ToString("N2")));
    }

		// An equipped MoneyBoost skill raises the whole payout by 25%.
		if (DataHangar.i.hasEquipedSkill(SkillData.SkillType.MoneyBoost))
			TotalMoney *= 1.25m;

    DataHangar.i.AddMoneyToBank(TotalMoney);
    Log("Added to bank: " +TotalMoney);

    return RewardRows;

  }

  /// <summary>
  /// Marks the skill unlocked in settings when skillHasMeetCriteria returns false. If the ship has
  /// the rank for the skill, it also adds the skill to the list for the dialog and registers it
  /// with the hangar.
  /// </summary>
  void unlockSkillIfMeetsAllCriterias (SkillData.SkillType skill, ref List<SkillData.SkillType> unlockedSkills)
  {
    if (!UIItem_Skill.skillHasMeetCriteria (skill)) 
      DataSettings.i.SetSkillUnlockStatus (skill, true);
    
    // already unlocked in Data, (in case they equipped this skill) add it for presentation
    if (DataHangar.i.shipHasRankForSkill(skill)) {
      unlockedSkills.Add (skill);
      DataHangar.i.addNewUnlockedSkill (DataHangar.i.Skills [(int)skill].Class, skill);
    }
  }

  /// <summary>
  /// Shows the stage dialog and then the skill dialog. Between them it polls the flag once per
  /// frame until the stage dialog's response handler clears it.
  /// </summary>
  IEnumerator showUnlockMessages(bool showStageUnlock, bool showSkillUnlock)
  {
    if (showStageUnlock) {
      showingMessageFlag = true;

      DataMusic.i.PlayFx (DataMusic.FXTrackFiles.Unlocked);
      DataDialog.i.MakeQuestion (
        Localization.instance.Get (KEY_REWARD_NEWSTAGE_TITLE),
        Localization.instance.Get (KEY_REWARD_NEWSTAGE_MESSAGE),
        Localization.instance.Get (KEY_REWARD_NEWSTAGE_CONTINUE),
        Localization.instance.Get (KEY_REWARD_NEWSTAGE_HANGAR), 
        newStageResponse);

			// Makes the active menu, gamepad or top, refresh its new-challenge indicators.
			if (DataGame.Orientation == DataGame.OrientationType.Gamepad) {
				UIMenu_Gamepad UIMenu = PanelUI<UIMenu_Gamepad>.UI;

				UIMenu.checkNewChallenges();
			}
			else {
				UIMenu_Top UIMenu = PanelUI<UIMenu_Top>.UI;
				
				UIMenu.checkNewChallenges();
			}
    }

    // If no stage dialog raised the flag, this loop does not wait.
    while (showingMessageFlag) {
      yield return new WaitForEndOfFrame();
    }

    if (showSkillUnlock) {
      showingMessageFlag = true;
      
      DataMusic.i.PlayFx (DataMusic.FXTrackFiles.Unlocked);
      DataDialog.i.MakeQuestion (
        Localization.instance.Get (KEY_REWARD_NEWSKILL_TITLE),
        Localization.instance.Get (KEY_REWARD_NEWSKILL_MESSAGE),
        Localization.instance.Get (KEY_REWARD_NEWSKILL_CONTINUE),
        Localization.instance.Get (KEY_REWARD_NEWSKILL_HANGAR), 
        newSkillResponse);
    }

  }

  /// <summary>
  /// Passed to MakeQuestion as the callback. It hands off to a coroutine because the gamepad path
  /// has to wait for a panel.
  /// </summary>
  public void newStageResponse(DataDialog.DialogResponseType response)
  {
    StartCoroutine (newStageResponseC(response));
  }

  IEnumerator newStageResponseC(DataDialog.DialogResponseType response)
  {
    // Clearing the flag first lets showUnlockMessages move on to the skill dialog.
    showingMessageFlag = false;

	  if (DataGame.Orientation == DataGame.OrientationType.Gamepad)
	  {
	    // On gamepad, the Second answer keeps focus on the rewards panel. Any other answer opens
	    // the extra stages panel and hides the rewards.
	    if (response == DataDialog.DialogResponseType.Second)
	    {
	      PanelUI<UIRewards>.UI.Focus ();
	    }
	    else
	    {
	      StartCoroutine (PanelUI<UIMenu_Gamepad>.Enable (true));
	      // Focus is given only after UIExtra has finished enabling.
	      yield return StartCoroutine (PanelUI<UIExtra>.Enable (true));
        PanelUI<UIExtra>.UI.Focus ();

        StartCoroutine (PanelUI<UIRewards>.Disable (true));
      }
	  }
	  else
	  {
	    // Outside gamepad mode only the Second answer acts, by switching the top menu to extra
	    // stages.
	    if (response == DataDialog.DialogResponseType.Second)
	    {
	      UIMenu_Top topMenu = PanelUI<UIMenu_Top>.UI;
	      topMenu.ExtraStagesToggle.IsOn = true;
	    }
    }
  }

  public void newSkillResponse(DataDialog.DialogResponseType response)
  {
    StartCoroutine (newSkillResponseC(response));
  }

  /// <summary>
  /// Mirrors newStageResponseC, with the skills panel and bottom-menu toggle in place of extra
  /// stages.
  /// </summary>
  IEnumerator newSkillResponseC(DataDialog.DialogResponseType response)
  {
    showingMessageFlag = false;

	  if (DataGame.Orientation == DataGame.OrientationType.Gamepad)
	  {
	    if (response == DataDialog.DialogResponseType.Second)
	    {
	      PanelUI<UIRewards>.UI.Focus ();
	    }
	    else
	    {
	      StartCoroutine (PanelUI<UIMenu_Gamepad>.Enable (true));
	      yield return StartCoroutine (PanelUI<UISkills>.Enable (true));
        PanelUI<UISkills>.UI.Focus ();

        StartCoroutine (PanelUI<UIRewards>.Disable (true));
      }
	  }
	  else
	  { 
	    if (response == DataDialog.DialogResponseType.Second) {
	      UIMenu_Bottom botMenu = PanelUI<UIMenu_Bottom>.UI;
	      botMenu.SkillsToggle.IsOn = true;
	    }
  	}
	}

  
  /// <summary>
  /// Base reward comes from the CriticalChance stat price at that level. For example, a price of
  /// 2000 gives 200.
  /// </summary>
  public decimal GetBaseMoneyForStage(int level)
  {
    return Stats.GetPrice (Stats.StatType.CriticalChance, level) * (decimal)BaseCompleteReward;
  }

  public decimal GetBossMoneyForStage(int level)
  {
    // Adds 20% for each unit LevelHasBoss returns. For example, a base of 200 with a return of 1
    // gives 200 × 0.2 × 1.2 = 48.
    return GetBaseMoneyForStage (level) * (decimal)RewardForBoss * (decimal)(1f + (PanelData<DataStage>.i.LevelHasBoss () * 0.2f));
  }
}
