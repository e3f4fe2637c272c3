/*
 * Static tables and formulas for upgradeable ship stats, their prices and the ship's slot count.
 * GetEffectiveLevel divides each stat's raw level by a per-stat step. GetValue turns that
 * effective level, clamped to a per-stat cap, into a base value plus a per-level amount. GetPrice
 * compounds a base price, shared by each pair of stats, by a shrinking tax for each level.
 * GetStatus and the maxed checks report progress toward the next step and whether a stat, or both
 * stats of a pair, reached the cap; the one-argument checks read current levels from
 * PanelData<DataHangar>.i.
 */
using UnityEngine;

public static class Stats
{
	public enum StatType
	{
		CriticalChance,
		CriticalDamage,
		AmmoDamage,
		AmmoSpeed,
		ShieldResistance,
		ShieldRecovery,
		SpecialCharge,
		SpecialDuration,
		WeaponCooldown,
		WeaponModel,
		ShipRank
	}

	/// <summary>
	/// A base of zero means these stats start at nothing and grow only with effective level.
	/// </summary>
	static float CriticalChanceBase = 0f;
	static float CriticalDamageBase = 0f;
	static float AmmoSpeedBase = 0f;
	static float ShieldRecoveryBase = 0f;
	static float SpecialChargeBase = 0f;
	static float WeaponCooldownBase = 0f;


	/// <summary>
	/// Each price table has a base price and a starting tax ratio, and GetPrice applies one table
	/// to both stats of a pair.
	/// </summary>
	static decimal CriticalBasePrice = 45;
	static decimal CriticalTaxRatio = 1.20m;

	static float CriticalChancePerLevel = 0.01f;
	/// <summary>
	/// A step is the number of raw levels per effective level, and MaxLevel caps the effective
	/// level. Critical chance therefore tops out after 70 × 2 = 140 raw levels at 0.01 × 70 = 0.70.
	/// </summary>
	static float CriticalChanceStep = 2;
	public static int	CriticalChanceMaxLevel = 70;

	static float CriticalDamagePerLevel = 0.05f;
	static float CriticalDamageStep = 3;
	public static int  	CriticalDamageMaxLevel = 100;




	static decimal AmmoBasePrice = 45;
	static decimal AmmoTaxRatio = 1.20m;

	static float AmmoDamageBase = 10;
	static float AmmoDamagePerLevel = 5;
	static float AmmoDamageStep = 3;
	public static int   AmmoDamageMaxLevel = 200;


	static float AmmoSpeedPerLevel = 0.01f;
	static float AmmoSpeedStep = 4;
	public static int 	AmmoSpeedMaxLevel = 50;



	static decimal ShieldBasePrice = 35;
	static decimal ShieldTaxRatio = 1.20m;

	static float ShieldResistanceBase = 80;
	static float ShieldResistancePerLevel = 20;
	static float ShieldResistanceStep = 2;
	public static int  	ShieldResistanceMaxLevel = 300;

	static float ShieldRecoveryPerLevel = 0.015f;
	static float ShieldRecoveryStep = 3;
	public static int 	ShieldRecoveryMaxLevel = 100;




	static decimal SpecialBasePrice = 40;
	static decimal SpecialTaxRatio = 1.20m;

	static float SpecialChargePerLevel = 0.0025f;
	static float SpecialChargeStep = 3;
	static int	SpecialChargeMaxLevel = 200;

	static float SpecialDurationBase = 5;
	static float SpecialDurationPerLevel = 0.075f;
	static float SpecialDurationStep = 2;
	static int  SpecialDurationMaxLevel = 100;





	static decimal WeaponBasePrice = 50;
	static decimal WeaponTaxRatio = 1.20m;

	/// <summary>
	/// The negative per-level amount makes the value fall: GetValue gives 0 + -0.01 ×
	/// min(effective, 25), reaching -0.25 from raw level 250.
	/// </summary>
	static float WeaponCooldownPerLevel = -0.01f;
	static float WeaponCooldownStep = 10;
	public static int 	WeaponCooldownMaxLevel = 25;

	/// <summary>
	/// The weapon model starts at 1 and gains 1 every nine raw levels, capped at 1 + 6 = 7 from raw
	/// level 54.
	/// </summary>
	static float WeaponModelBase = 1;
	static float WeaponModelPerLevel = 1;
	static float WeaponModelStep = 9;
	public static int 	WeaponModelMaxLevel = 6;




	// Ship
	public static int ShipBaseSlots = 3;
	/// <summary>
	/// GetSlotsByRank adds these extra slots only at rank ShipRankBase + ShipRankMax, which is 9.
	/// </summary>
	public static int ShipPremiumSlots = 4;
	/// <summary>
	/// The ship rank value starts at 1 and rises by 1 every 20 raw levels, capped at 1 + 8 = 9 from
	/// raw level 160.
	/// </summary>
	public static float ShipRankBase = 1;
	public static float ShipRankPerLevel = 1;
	public static float ShipRankStep = 20;
	public static int ShipRankMax = 8;



	// TAX
	static float minTax = 1.01f;
	/// <summary>
	/// Each later level lowers the price multiplier by 0.002, and minTax floors it at 1.01. With
	/// the 1.20 ratios the floor is reached around i = 95, so prices keep rising after that.
	/// </summary>
	static float taxPerLevel = -0.002f;



	public static int GetSlotsByRank(int Rank)
	{
		// Starts from the base slots and adds i / 2 for each rank up to Rank; integer division
		// already floors, so Rank 3 gives 3 + 0 + 1 + 1 = 5. A Rank of 0 or below returns 3.
		int slots = Stats.ShipBaseSlots;
		for (int i = 1; i <= Rank; i++)
		{
			slots += Mathf.FloorToInt(i / 2);	
		}

		// Only an exact match with 9 adds the premium slots: Rank 9 gives 3 + 20 + 4 = 27, while
		// Rank 10 gets no premium.
		if( Rank == Stats.ShipRankBase + Stats.ShipRankMax )
			slots += Stats.ShipPremiumSlots;

		return slots;
	}


	/// <summary>
	/// Picks the stat's base, per-level amount and cap, then returns base + perLevel ×
	/// min(Effective, cap). For example, AmmoDamage at effective 4 gives 10 + 5 × 4 = 30, and at
	/// effective 500 it is held at 10 + 5 × 200 = 1010. Effective is not clamped from below, and a
	/// value outside StatType returns 0.
	/// </summary>
	public static float GetValue(StatType Stat, int Effective)
	{
		// Basic info
		float baseValue = 0;
		float perLevel = 0;
		int maxLevel = 0;

		// Getting statistics
		switch (Stat)
		{
			case StatType.AmmoDamage:
				baseValue = AmmoDamageBase;
				perLevel = AmmoDamagePerLevel;
				maxLevel = AmmoDamageMaxLevel;
				break;
			case StatType.AmmoSpeed:
				baseValue = AmmoSpeedBase;
				perLevel = AmmoSpeedPerLevel;
				maxLevel = AmmoSpeedMaxLevel;
				break;
			case StatType.CriticalChance:
				baseValue = CriticalChanceBase;
				perLevel = CriticalChancePerLevel;
				maxLevel = CriticalChanceMaxLevel;
				break;
			case StatType.CriticalDamage:
				baseValue = CriticalDamageBase;
				perLevel = CriticalDamagePerLevel;
				maxLevel = CriticalDamageMaxLevel;
				break;				
			case StatType.ShieldRecovery:
				baseValue = ShieldRecoveryBase;
				perLevel = ShieldRecoveryPerLevel;
				maxLevel = ShieldRecoveryMaxLevel;
				break;
			case StatType.ShieldResistance:
				baseValue = ShieldResistanceBase;
				perLevel = ShieldResistancePerLevel;
				maxLevel = ShieldResistanceMaxLevel;
				break;			
			case StatType.SpecialCharge:
				baseValue = SpecialChargeBase;
				perLevel = SpecialChargePerLevel;
				maxLevel = SpecialChargeMaxLevel;
				break;
			case StatType.SpecialDuration:
				baseValue = SpecialDurationBase;
				perLevel = SpecialDurationPerLevel;
				maxLevel = SpecialDurationMaxLevel;
				break;
			case StatType.WeaponCooldown:
				baseValue = WeaponCooldownBase;
				perLevel = WeaponCooldownPerLevel;
				maxLevel = WeaponCooldownMaxLevel;
				break;
			case StatType.WeaponModel:
				baseValue = WeaponModelBase;
				perLevel = WeaponModelPerLevel;
				maxLevel = WeaponModelMaxLevel;
				break;			
			case StatType.ShipRank:
				baseValue = ShipRankBase;
				perLevel = ShipRankPerLevel;
				maxLevel = ShipRankMax;
				break;
		}


		return baseValue + perLevel * Mathf.Min( Effective, maxLevel );
	}

	/// <summary>
	/// Divides the raw level by the stat's float step and floors the result. For AmmoDamage with
	/// step 3, raw levels 6 to 8 all give 2. The result is not capped here, because GetValue and
	/// the maxed checks apply the cap.
	/// </summary>
	public static int GetEffectiveLevel(StatType Stat, int Level)
	{
		int Effective = 0;

		switch (Stat)
		{
			case StatType.AmmoDamage:
				Effective = Mathf.FloorToInt( Level / AmmoDamageStep );
				break;
			case StatType.AmmoSpeed:
				Effective = Mathf.FloorToInt( Level / AmmoSpeedStep );
				break;
			case StatType.CriticalChance:
				Effective = Mathf.FloorToInt( Level / CriticalChanceStep );
				break;
			case StatType.CriticalDamage:
				Effective = Mathf.FloorToInt( Level / CriticalDamageStep );
				break;
			case StatType.ShieldRecovery:
				Effective = Mathf.FloorToInt( Level / ShieldRecoveryStep );
				break;
			case StatType.ShieldResistance:
				Effective = Mathf.FloorToInt( Level / ShieldResistanceStep );
				break;
			case StatType.SpecialCharge:
				Effective = Mathf.FloorToInt( Level / SpecialChargeStep );
				break;
			case StatType.SpecialDuration:
				Effective = Mathf.FloorToInt( Level / SpecialDurationStep );
				break;
			case StatType.WeaponCooldown:
				Effective = Mathf.FloorToInt( Level / WeaponCooldownStep );
				break;
			case StatType.WeaponModel:
				Effective = Mathf.FloorToInt( Level / WeaponModelStep );
				break;
			case StatType.ShipRank:
				Effective = Mathf.FloorToInt( Level / ShipRankStep );
				break;
		}

		return Effective;
}


	/// <summary>
	/// Multiplies the pair's base price by max(1.01, ratio - 0.002 × i) for i from 1 to Level - 1,
	/// so Level 1 or below returns the base price. For example, AmmoDamage at Level 3 costs 45 ×
	/// 1.198 × 1.196 ≈ 64.48. Each factor passes through float, so results carry float rounding,
	/// and ShipRank costs 0.
	/// </summary>
	public static decimal GetPrice(StatType Stat, int Level)
	{
		decimal price = 0;

		// Getting statistics
		switch (Stat)
		{
			case StatType.AmmoDamage:
			case StatType.AmmoSpeed:
				price = AmmoBasePrice;
				for (int i = 1; i < Level; i++)
					price *= (decimal) (Mathf.Max(minTax, (float) AmmoTaxRatio + taxPerLevel  * i ));

				return price;

			case StatType.CriticalChance:
			case StatType.CriticalDamage:
				price = CriticalBasePrice;
				for (int i = 1; i < Level; i++)
					price *= (decimal) (Mathf.Max(minTax, (float) CriticalTaxRatio + taxPerLevel  * i ));

				return price;

			case StatType.ShieldResistance:
			case StatType.ShieldRecovery:
				price = ShieldBasePrice;
				for (int i = 1; i < Level; i++)
					price *= (decimal) (Mathf.Max(minTax, (float) ShieldTaxRatio + taxPerLevel  * i ));

				return price;

			case StatType.SpecialCharge:
			case StatType.SpecialDuration:
				price = SpecialBasePrice;
				for (int i = 1; i < Level; i++)
					price *= (decimal) ( Mathf.Max(minTax, (float) SpecialTaxRatio  + taxPerLevel  * i ));

				return price;


			case StatType.WeaponCooldown:
			case StatType.WeaponModel:
				price = WeaponBasePrice;
				for (int i = 1; i < Level; i++)
					price *= (decimal) ( Mathf.Max(minTax, (float) WeaponTaxRatio  + taxPerLevel  * i ));

				return price;

			default:
				return 0;
		}
	}

	/// <summary>
	/// Returns how far the raw level has moved toward the next effective level, or 1 once the cap
	/// is reached. For example, AmmoDamage at raw level 7 gives (7 % 3) / 3 ≈ 0.33.
	/// </summary>
	public static float GetStatus(StatType Stat, int Level)
	{
		switch (Stat)
		{
			case StatType.AmmoDamage:
				return getStatProgress (Stat, Level, Stats.AmmoDamageStep, Stats.AmmoDamageMaxLevel);
			case StatType.AmmoSpeed:
				return getStatProgress (Stat, Level, Stats.AmmoSpeedStep, Stats.AmmoSpeedMaxLevel);
			case StatType.CriticalChance:
				return getStatProgress (Stat, Level, Stats.CriticalChanceStep, Stats.CriticalChanceMaxLevel);
			case StatType.CriticalDamage:
				return getStatProgress (Stat, Level, Stats.CriticalDamageStep, Stats.CriticalDamageMaxLevel);
			case StatType.ShieldRecovery:
				return getStatProgress (Stat, Level, Stats.ShieldRecoveryStep, Stats.ShieldRecoveryMaxLevel);
			case StatType.ShieldResistance:
				return getStatProgress (Stat, Level, Stats.ShieldResistanceStep, Stats.ShieldResistanceMaxLevel);
			case StatType.SpecialCharge:
				return getStatProgress (Stat, Level, Stats.SpecialChargeStep, Stats.SpecialChargeMaxLevel);
			case StatType.SpecialDuration:
				return getStatProgress (Stat, Level, Stats.SpecialDurationStep, Stats.SpecialDurationMaxLevel);
			case StatType.WeaponCooldown:
				return getStatProgress (Stat, Level, Stats.WeaponCooldownStep, Stats.WeaponCooldownMaxLevel);
			case StatType.WeaponModel:
				return getStatProgress (Stat, Level, Stats.WeaponModelStep, Stats.WeaponModelMaxLevel);
			case StatType.ShipRank:
				// Level / 20 is float division, so raw level 160 and above returns 1. Below that,
				// Level 45 gives (45 % 20) / 20 = 0.25.
				if (Level/Stats.ShipRankStep >= Stats.ShipRankMax) {
					return 1;
				}
				return (Level % Stats.ShipRankStep) / Stats.ShipRankStep;
		}

		return 0;
	}

	/// <summary>
	/// Compares the cap with the effective level, not the raw one; level % statStep is a float
	/// remainder.
	/// </summary>
	private static float getStatProgress(StatType stat, int level, float statStep, float statMaxLevel) {
		if (Stats.GetEffectiveLevel(stat, level) >= statMaxLevel) {
			return 1;
		}
		return (level % statStep) / statStep;
	}

	/// <summary>
	/// Reads one stored level per pair from the hangar data, for example AmmoDamageLevel for both
	/// ammo stats, and passes it to the two-argument overload. ShipRank returns true.
	/// </summary>
	public static bool statGroupIsMaxed(StatType statFromGroup) {
		switch (statFromGroup) {
		case StatType.AmmoDamage:
		case StatType.AmmoSpeed:
			return statGroupIsMaxed (statFromGroup, PanelData<DataHangar>.i.AmmoDamageLevel);
		case StatType.CriticalChance:
		case StatType.CriticalDamage:
			return statGroupIsMaxed (statFromGroup, PanelData<DataHangar>.i.CriticalChanceLevel);
		case StatType.ShieldResistance:
		case StatType.ShieldRecovery:
			return statGroupIsMaxed (statFromGroup, PanelData<DataHangar>.i.ShieldRecoveryLevel);
		case StatType.SpecialCharge:
		case StatType.SpecialDuration:
			return statGroupIsMaxed (statFromGroup, PanelData<DataHangar>.i.SpecialDurationLevel);
		case StatType.WeaponCooldown:
		case StatType.WeaponModel:
			return statGroupIsMaxed (statFromGroup, PanelData<DataHangar>.i.WeaponCooldownLevel);
		default:
			return true;
		}
	}

	/// <summary>
	/// A pair counts as maxed only when both stats reach their caps at the same raw level. For the
	/// weapon pair at level 250, cooldown reaches 25 and model reaches floor(250 / 9) = 27 ≥ 6, so
	/// the result is true. At level 54 the model is maxed but cooldown is only 5, so the result is
	/// false.
	/// </summary>
	public static bool statGroupIsMaxed(StatType statFromGroup, int level) {
		switch (statFromGroup) {
		case StatType.AmmoDamage:
		case StatType.AmmoSpeed:
			return Stats.statIsMaxed (StatType.AmmoDamage, level) && Stats.statIsMaxed (StatType.AmmoSpeed, level);
		case StatType.CriticalChance:
		case StatType.CriticalDamage:
			return Stats.statIsMaxed (StatType.CriticalChance, level) && Stats.statIsMaxed (StatType.CriticalDamage, level);
		case StatType.ShieldResistance:
		case StatType.ShieldRecovery:
			return Stats.statIsMaxed (StatType.ShieldRecovery, level) && Stats.statIsMaxed (StatType.ShieldResistance, level);
		case StatType.SpecialCharge:
		case StatType.SpecialDuration:
			return Stats.statIsMaxed (StatType.SpecialCharge, level) && Stats.statIsMaxed (StatType.SpecialDuration, level);
		case StatType.WeaponCooldown:
		case StatType.WeaponModel:
			return Stats.statIsMaxed (StatType.WeaponCooldown, level) && Stats.statIsMaxed (StatType.WeaponModel, level);
		default:
			return true;
		}
	}

	/// <summary>
	/// This variant reads each stat's own stored level from the hangar data, rather than one level
	/// per pair.
	/// </summary>
	private static bool statIsMaxed(StatType stat) {
		switch (stat) {
		case StatType.AmmoDamage:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.AmmoDamageLevel);
		case StatType.AmmoSpeed:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.AmmoSpeedLevel);
		case StatType.CriticalChance:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.CriticalChanceLevel);
		case StatType.CriticalDamage:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.CriticalDamageLevel);
		case StatType.ShieldRecovery:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.ShieldRecoveryLevel);
		case StatType.ShieldResistance:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.ShieldResistanceLevel);
		case StatType.SpecialCharge:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.SpecialChargeLevel);
		case StatType.SpecialDuration:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.SpecialDurationLevel);
		case StatType.WeaponCooldown:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.WeaponCooldownLevel);
		case StatType.WeaponModel:
			return Stats.statIsMaxed (stat, PanelData<DataHangar>.i.WeaponModelLevel);
		default:
			return true;
		}
	}

	/// <summary>
	/// True once the floored effective level reaches the stat's cap; CriticalDamage, for example,
	/// needs raw level 300 because 300 / 3 = 100. ShipRank and unknown values return true.
	/// </summary>
	private static bool statIsMaxed(StatType stat, int level) {
		switch (stat) {
		case StatType.AmmoDamage:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.AmmoDamageMaxLevel);
		case StatType.AmmoSpeed:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.AmmoSpeedMaxLevel);
		case StatType.CriticalChance:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.CriticalChanceMaxLevel);
		case StatType.CriticalDamage:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.CriticalDamageMaxLevel);
		case StatType.ShieldRecovery:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.ShieldRecoveryMaxLevel);
		case StatType.ShieldResistance:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.ShieldResistanceMaxLevel);
		case StatType.SpecialCharge:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.SpecialChargeMaxLevel);
		case StatType.SpecialDuration:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.SpecialDurationMaxLevel);
		case StatType.WeaponCooldown:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.WeaponCooldownMaxLevel);
		case StatType.WeaponModel:
			return (Stats.GetEffectiveLevel (stat, level) >= Stats.WeaponModelMaxLevel);
		default:
			return true;
		}
	}
}
