/*
 * Keeps the hangar's ship state: money, upgrade levels bought in pairs, and a parallel table of
 * skill definitions and equip flags. UpdateData loads everything from PanelData<DataSettings>, and
 * each change writes straight back there: equip changes through saveSkillStatus, and purchases
 * through SetStatValue and SetHangarMoney. A stat level feeds Stats to give ship level, rank and
 * slot capacity, and skill slot use is counted against that capacity. Buy ties these together: it
 * raises two paired stats, charges the price, and when the rank changes it opens a dialog and
 * flags the skills of the new rank as new. Other helpers turn levels into EntityData, stage
 * numbers and display strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public class DataHangar : PanelData<DataHangar> {
    private const string KEY_HANGAR_NEWSKILLS_TITLE = "HANGAR_NEWSKILLS_TITLE";
    private const string KEY_HANGAR_NEWSKILLS_MESSAGE = "HANGAR_NEWSKILLS_MESSAGE";
    private const string KEY_HANGAR_NEWSKILLS_CONTINUE = "HANGAR_NEWSKILLS_CONTINUE";
    private const string KEY_HANGAR_NEWSKILLS_HANGAR = "HANGAR_NEWSKILLS_HANGAR";

    /// <summary>
    /// Kept here for other screens. No code in this class reads or writes it.
    /// </summary>
    public int LastSelectedSkillGroup;

    /// <summary>
    /// The rank captured at the start of Buy, so a rank change can be detected after the levels are
    /// raised.
    /// </summary>
    private int oldRank;

    /// <summary>
    /// Skill definitions. Code elsewhere indexes this array with (int)SkillType, so each SkillType
    /// value must equal the position of its entry. Base skills block an opposite class through
    /// IncompatibleEquipedClass. Upgrades name the class they need through RequiredEquipedClass.
    /// The Misc entries carry neither field.
    /// </summary>
    public SkillData[] Skills = new SkillData[] {
        new SkillData { TitleKey = "LASER_RAY_L1", RequiredShipRank = 1, RequiredSlotCount = 1, Class = SkillData.SkillClass.Laser, IncompatibleEquipedClass = SkillData.SkillClass.MultiShoot, IsBaseSkill= true},
        new SkillData { TitleKey = "LASER_RAY_L2", RequiredShipRank = 4, RequiredSlotCount = 2, Class = SkillData.SkillClass.Laser, Skill = SkillData.SkillType.Laser2, IncompatibleEquipedClass = SkillData.SkillClass.MultiShoot, IsBaseSkill = true },
        new SkillData { TitleKey = "LASER_RAY_L3", RequiredShipRank = 7, RequiredSlotCount = 3, Class = SkillData.SkillClass.Laser, Skill = SkillData.SkillType.Laser3,IncompatibleEquipedClass = SkillData.SkillClass.MultiShoot, IsBaseSkill = true },
        new SkillData { TitleKey = "PIERCING_LASER", RequiredShipRank = 5, RequiredSlotCount = 3, Class = SkillData.SkillClass.Laser, Skill = SkillData.SkillType.LaserPierce, RequiredEquipedClass = SkillData.SkillClass.Laser },
        new SkillData { TitleKey = "BIG_LASER", RequiredShipRank = 3, RequiredSlotCount = 1, Class = SkillData.SkillClass.Laser, Skill = SkillData.SkillType.LaserBig, RequiredEquipedClass = SkillData.SkillClass.Laser },
        new SkillData { TitleKey = "STRONG_LASER", RequiredShipRank = 8, RequiredSlotCount = 4, Class = SkillData.SkillClass.Laser, Skill = SkillData.SkillType.LaserDamage, RequiredEquipedClass = SkillData.SkillClass.Laser },

        new SkillData { TitleKey = "MULTISHOOT_L1", RequiredShipRank = 2, RequiredSlotCount = 1, Class = SkillData.SkillClass.MultiShoot, Skill = SkillData.SkillType.Multi1, IncompatibleEquipedClass = SkillData.SkillClass.Laser, IsBaseSkill = true },
        new SkillData { TitleKey = "MULTISHOOT_L2", RequiredShipRank = 4, RequiredSlotCount = 2, Class = SkillData.SkillClass.MultiShoot, Skill = SkillData.SkillType.Multi2, IncompatibleEquipedClass = SkillData.SkillClass.Laser, IsBaseSkill = true },
        new SkillData { TitleKey = "MULTISHOOT_L3", RequiredShipRank = 6, RequiredSlotCount = 3, Class = SkillData.SkillClass.MultiShoot, Skill = SkillData.SkillType.Multi3, IncompatibleEquipedClass = SkillData.SkillClass.Laser, IsBaseSkill = true },
        new SkillData { TitleKey = "MULTISHOOT_L4", RequiredShipRank = 8, RequiredSlotCount = 4, Class = SkillData.SkillClass.MultiShoot, Skill = SkillData.SkillType.Multi4, IncompatibleEquipedClass = SkillData.SkillClass.Laser, IsBaseSkill = true },
        new SkillData { TitleKey = "BOUNCE_SHOOT", RequiredShipRank = 5, RequiredSlotCount = 2, Class = SkillData.SkillClass.MultiShoot, Skill = SkillData.SkillType.MultiBounce, RequiredEquipedClass = SkillData.SkillClass.MultiShoot },
        new SkillData { TitleKey = "CONTUSION_SHOOT", RequiredShipRank = 7, RequiredSlotCount = 3, Class = SkillData.SkillClass.MultiShoot, Skill = SkillData.SkillType.MultiDamage, RequiredEquipedClass = SkillData.SkillClass.MultiShoot },

        new SkillData { TitleKey = "SHIELD", RequiredShipRank = 2, RequiredSlotCount = 1, Class = SkillData.SkillClass.Shield, Skill = SkillData.SkillType.Shield, IsBaseSkill = true },
        new SkillData { TitleKey = "RECOVERY_SHIELD", RequiredShipRank = 5, RequiredSlotCount = 2, Class = SkillData.SkillClass.Shield, Skill = SkillData.SkillType.ShieldRecovery, RequiredEquipedClass = SkillData.SkillClass.Shield },
        new SkillData { TitleKey = "SAFE_SHIELD_L1", RequiredShipRank = 3, RequiredSlotCount = 1, Class = SkillData.SkillClass.Shield, Skill = SkillData.SkillType.ShieldRegen1, RequiredEquipedClass = SkillData.SkillClass.Shield },
        new SkillData { TitleKey = "SAFE_SHIELD_L2", RequiredShipRank = 6, RequiredSlotCount = 3, Class = SkillData.SkillClass.Shield, Skill = SkillData.SkillType.ShieldRegen2, RequiredEquipedClass = SkillData.SkillClass.Shield },
        new SkillData { TitleKey = "SAFE_SHIELD_L3", RequiredShipRank = 8, RequiredSlotCount = 4, Class = SkillData.SkillClass.Shield, Skill = SkillData.SkillType.ShieldRegen3, RequiredEquipedClass = SkillData.SkillClass.Shield },
        new SkillData { TitleKey = "ATRACTION_SHIELD", RequiredShipRank = 9, RequiredSlotCount = 4, Class = SkillData.SkillClass.Shield, Skill = SkillData.SkillType.ShieldAtraction, RequiredEquipedClass = SkillData.SkillClass.Shield },
        new SkillData { TitleKey = "COMPATIBLE_SHIELD", RequiredShipRank = 9, RequiredSlotCount = 4, Class = SkillData.SkillClass.Shield, Skill = SkillData.SkillType.ShieldCompatible, RequiredEquipedClass = SkillData.SkillClass.Shield },

        new SkillData { TitleKey = "BONUS_BOOST", RequiredShipRank = 6, RequiredSlotCount = 3, Class = SkillData.SkillClass.Misc, Skill = SkillData.SkillType.BonusBoost },
        new SkillData { TitleKey = "AUTOCHARGE", RequiredShipRank = 7, RequiredSlotCount = 3, Class = SkillData.SkillClass.Misc, Skill = SkillData.SkillType.Autocharge },
        new SkillData { TitleKey = "MONEY_PRINTER", RequiredShipRank = 9, RequiredSlotCount = 2, Class = SkillData.SkillClass.Misc, Skill = SkillData.SkillType.MoneyBoost },
        new SkillData { TitleKey = "CRAZY_MAN", RequiredShipRank = 4, RequiredSlotCount = 2, Class = SkillData.SkillClass.Misc, Skill = SkillData.SkillType.CrazyMan },
        new SkillData { TitleKey = "METEOR_FIELD", RequiredShipRank = 9, RequiredSlotCount = 1, Class = SkillData.SkillClass.Misc, Skill = SkillData.SkillType.ForceMeteors }
    };
    /// <summary>
    /// Equip flags parallel to Skills: slot i holds the equipped token, the not-equipped token, or
    /// null before loading. Any value other than SkillIsEquipedText counts as not equipped.
    /// </summary>
    public string[] SkillStatus = new string[26];

	/// <summary>
	/// Skills flagged as newly unlocked, grouped by class. addNewUnlockedSkill keeps each list free
	/// of duplicates.
	/// </summary>
	public Dictionary<SkillData.SkillClass, List<SkillData.SkillType>> newUnlockedSkills = new Dictionary<SkillData.SkillClass, List<SkillData.SkillType>>();
	/// <summary>
	/// Joins SkillStatus into one persisted string. Neither status token may contain this
	/// separator.
	/// </summary>
	public string SkillTextFormatSeparator = "_";
	public string SkillIsEquipedText = "yes";
	public string SkillIsNotEquipedText = "no";
    public int[] SKILL_UNLOCK_LEVELS = new int[] { 5, 15, 30, 50, 70, 90, 110 };
    public float DistanceForEnergyDrain = 100f;
    public float EnergyDainedPerSecond = 10f;

	public SkillData.SkillClass currentSkillClass;

    public decimal Money { get; private set; }
    public int CriticalChanceLevel { get; private set; }
    public int CriticalDamageLevel { get; private set; }
    public int AmmoDamageLevel { get; private set; }
    public int AmmoSpeedLevel { get; private set; }
    public int ShieldResistanceLevel { get; private set; }
    public int ShieldRecoveryLevel { get; private set; }
    public int SpecialChargeLevel { get; private set; }
    public int SpecialDurationLevel { get; private set; }
    public int WeaponCooldownLevel { get; private set; }
    public int WeaponModelLevel { get; private set; }

    /// <summary>
    /// The ten effective levels pass the raw bought level through Stats.GetEffectiveLevel, so they
    /// depend on that stat's curve.
    /// </summary>
    public int CriticalChanceEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.CriticalChance, CriticalChanceLevel); } }
    public int CriticalDamageEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.CriticalDamage, CriticalDamageLevel); } }
    public int AmmoDamageEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.AmmoDamage, AmmoDamageLevel); } }
    public int AmmoSpeedEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.AmmoSpeed, AmmoSpeedLevel); } }
    public int ShieldResistanceEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.ShieldResistance, ShieldResistanceLevel); } }
    public int ShieldRecoveryEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.ShieldRecovery, ShieldRecoveryLevel); } }
    public int SpecialChargeEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.SpecialCharge, SpecialChargeLevel); } }
    public int SpecialDurationEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.SpecialDuration, SpecialDurationLevel); } }
    public int WeaponCooldownEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.WeaponCooldown, WeaponCooldownLevel); } }
    public int WeaponModelEffectiveLevel { get { return Stats.GetEffectiveLevel(Stats.StatType.WeaponModel, WeaponModelLevel); } }

    public int ShipLevel
    {
        get {
            // Adds one stat from each pair that Buy raises together, so each purchase adds one to
            // this sum.
            return AmmoDamageLevel + CriticalDamageLevel + ShieldResistanceLevel + WeaponModelLevel + SpecialChargeLevel;
        }
    }

	public int ShipEffectiveLevel
	{
		get {
            return Stats.GetEffectiveLevel(Stats.StatType.ShipRank, ShipLevel);
		}
	}

    /// <summary>
    /// The chain runs ShipLevel, then ShipEffectiveLevel, then the ShipRank stat value truncated to
    /// int. ShipTotalSlots then maps this rank through Stats.GetSlotsByRank.
    /// </summary>
    public int ShipRank
    {
        get
        {
            return (int)Stats.GetValue(Stats.StatType.ShipRank, ShipEffectiveLevel);
        }
    }
	public int ShipTotalSlots
	{
		get
		{
            return Stats.GetSlotsByRank(ShipRank);
		}
	}
	public int ShipFreeSlots
	{
		get
		{
			// Goes negative if the equipped skills need more slots than the current rank gives.
			return ShipTotalSlots - ShipUsedSlots;
		}
	}
	public int ShipUsedSlots
	{
		get
		{
			// Adds RequiredSlotCount for each equipped entry. For example, LASER_RAY_L2 (2) plus
			// BIG_LASER (1) uses 3 slots.
			int usedSlots = 0;
			for(int i = 0; i < SkillStatus.Length ; i++)
			{
			    if (hasEquipedSkill(i))
				{
					usedSlots += Skills[i].RequiredSlotCount;
				}
			}
			return usedSlots;
		}
	}

	public string getSkillStatusText()
	{
		// string.Join writes null entries as empty strings, so an unloaded array gives only
		// separators.
		return string.Join(SkillTextFormatSeparator, SkillStatus);
	}

	public void setSkillStatusFromText(string statusText)
	{
		// RemoveEmptyEntries drops empty pieces, so the resulting array can be shorter than
		// Skills. For example, "yes_no__no" becomes three entries.
		SkillStatus = statusText.Split(new string[] {SkillTextFormatSeparator}, StringSplitOptions.RemoveEmptyEntries);
	}

	public bool hasEquipedSkill(SkillData.SkillType skillType)
	{
		// Treats the enum's integer value as the index into SkillStatus.
		return hasEquipedSkill((int)skillType);
	}

    public bool hasEquipedSkill(int skillIndex)
    {
        return SkillStatus[skillIndex] == SkillIsEquipedText;
    }

	/// <summary>
	/// Plays the equip sound only when equipping, then writes the token, logs the new free slot
	/// count and saves at once. It does not itself check free slots or incompatible classes.
	/// </summary>
	public void setSkillEquipStatus(SkillData.SkillType skillType, bool isEquiped)
	{
        if (isEquiped)
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.SkillEquiped);
        SkillStatus[(int)skillType] = isEquiped ? SkillIsEquipedText : SkillIsNotEquipedText;
		Log(string.Format("New status for skill [{0}] is [{1}]", skillType, isEquiped));
		Log(string.Format("{0} slots left", ShipFreeSlots));
		saveSkillStatus();
	}

	private void saveSkillStatus()
	{
		// Saves the whole status string each time, not just the changed entry.
		PanelData<DataSettings>.i.SetSkillStatus(getSkillStatusText());
	}

	/// <summary>
	/// Only base skills count here. An equipped upgrade such as PIERCING_LASER without its base
	/// skill does not make the Laser class count as equipped.
	/// </summary>
	public bool hasEquipedSkillClass(SkillData.SkillClass skillClass)
	{
		for(int i = 0; i < SkillStatus.Length ; i++)
		{
			if (SkillStatus[i] == SkillIsEquipedText && Skills[i].IsBaseSkill && Skills[i].Class == skillClass)
			{
				return true;
			}
		}
		return false;
	}

	public bool hasEquipedRegenShield()
	{
		// Any one of the three regen levels is enough.
		return hasEquipedSkill(SkillData.SkillType.ShieldRegen1)
			|| hasEquipedSkill(SkillData.SkillType.ShieldRegen2)
			|| hasEquipedSkill(SkillData.SkillType.ShieldRegen3);
	}

	public bool hasEquipedSpecialSkill()
	{
		// True when any base skill of Laser, MultiShoot or Shield is equipped. Misc skills never
		// count.
		return hasEquipedSkillClass(SkillData.SkillClass.Laser)
			|| hasEquipedSkillClass(SkillData.SkillClass.MultiShoot)
			|| hasEquipedSkillClass(SkillData.SkillClass.Shield);
	}
	public bool hasEquipedDamageSpecial()
	{
		return hasEquipedSkillClass(SkillData.SkillClass.Laser)
			|| hasEquipedSkillClass(SkillData.SkillClass.MultiShoot);
	}



    /// <summary>
    /// Amount of bonus duration steps applied to the special duration.
    /// </summary>
    /// <returns>The special duration increment steps.</returns>
	public int getSpecialDurationIncrementSteps()
	{
        // Each listed skill adds one step, so the result ranges from 0 to 5.
        int steps = 0;
        if (hasEquipedSkill(SkillData.SkillType.LaserPierce))
        {
            steps ++;
        }
        if (hasEquipedSkill(SkillData.SkillType.LaserBig))
        {
            steps ++;
        }
        if (hasEquipedSkill(SkillData.SkillType.Multi3))
        {
            ++steps;
        }
        if (hasEquipedSkill(SkillData.SkillType.MultiBounce))
        {
            ++steps;
        }
        if (hasEquipedSkill(SkillData.SkillType.MultiDamage))
        {
            ++steps;
        }
        return steps;
	}

    public float getMultiShootInterval()
    {
        // Checks run from Multi1 upward and the first equipped level wins. For example, Multi2
        // gives 0.05 s, which is 20 shots per second.
        if (hasEquipedSkill(SkillData.SkillType.Multi1))
        {
            return 0.1f;
        }
        if (hasEquipedSkill(SkillData.SkillType.Multi2))
        {
            return 0.05f;
        }
        if (hasEquipedSkill(SkillData.SkillType.Multi3))
        {
            return 1/30f; // 30 per second
        }
        if (hasEquipedSkill(SkillData.SkillType.Multi4))
        {
            return 1/40f;
        }
        return 10f; // in case no multishoot is equiped
    }
    public float getRecoveryRationFromRegenShield()
    {
        // A multiplier from the first regen level found: 1.25, 1.5 or 2. It is 1 when none is
        // equipped.
        if (hasEquipedSkill(SkillData.SkillType.ShieldRegen1))
        {
            return 5f/4f;
        }
        if (hasEquipedSkill(SkillData.SkillType.ShieldRegen2))
        {
            return 3f/2f;
        }
        if (hasEquipedSkill(SkillData.SkillType.ShieldRegen3))
        {
            return 2f;
        }
        return 1f;
    }

	public SkillData.SkillType getEquipedSpecialSkill()
	{
		// Returns the first equipped base laser or multishoot level in this order. MoneyBoost is
		// returned when none of them is equipped.
		if (hasEquipedSkill(SkillData.SkillType.Laser1))
		{
			return SkillData.SkillType.Laser1;
		}
		if (hasEquipedSkill(SkillData.SkillType.Laser2))
		{
			return SkillData.SkillType.Laser2;
		}
		if (hasEquipedSkill(SkillData.SkillType.Laser3))
		{
			return SkillData.SkillType.Laser3;
		}
		if (hasEquipedSkill(SkillData.SkillType.Multi1))
		{
			return SkillData.SkillType.Multi1;
		}
		if (hasEquipedSkill(SkillData.SkillType.Multi2))
		{
			return SkillData.SkillType.Multi2;
		}
		if (hasEquipedSkill(SkillData.SkillType.Multi3))
		{
			return SkillData.SkillType.Multi3;
		}
		if (hasEquipedSkill(SkillData.SkillType.Multi4))
		{
			return SkillData.SkillType.Multi4;
		}
		return SkillData.SkillType.MoneyBoost;
	}

	public int getEquipedBaseSlots()
	{
		// Returns the slot cost of the first equipped base skill in table order and ignores any
		// later ones. Returns 0 when none is equipped.
		for(int i = 0; i < SkillStatus.Length; i++)
		{
			if (SkillStatus[i] == SkillIsEquipedText && Skills[i].IsBaseSkill)
			{
				return Skills[i].RequiredSlotCount;
			}
		}
		return 0;
	}

	public int getEquipedClassSlots(SkillData.SkillClass classType)
	{
		int count = 0;
		// Unlike hasEquipedSkillClass, this sums base skills and upgrades of the class alike.
		for(int i = 0; i < SkillStatus.Length; i++)
		{
			if (SkillStatus[i] == SkillIsEquipedText && Skills[i].Class == classType)
			{
				count += Skills[i].RequiredSlotCount;
			}
		}
		return count;
	}

	public void unequipSkillsFromClass(SkillData.SkillClass incompatibleClass)
	{
		// Clears every equipped entry of the class, upgrades included, and saves once at the end.
		for(int i = 0 ; i < SkillStatus.Length ; i++)
		{
			if (SkillStatus[i] == SkillIsEquipedText && Skills[i].Class == incompatibleClass)
			{
				SkillStatus[i] = SkillIsNotEquipedText;
			}
		}
		saveSkillStatus();
	}

	public bool hasNewUnlockedSkillClass(SkillData.SkillClass skillClass)
	{
		// A key can remain with an empty list after removals, so the count is checked as well as
		// the key.
		return newUnlockedSkills.ContainsKey(skillClass) && newUnlockedSkills[skillClass].Count > 0;
	}

	public bool hasNewUnlockedSkills()
	{
		foreach(SkillData.SkillClass skillClass in newUnlockedSkills.Keys)
		{
			if (newUnlockedSkills[skillClass].Count > 0)
			{
				return true;
			}
		}
		return false;
	}
	public bool hasNewUnlockedSkill(SkillData.SkillType skillType)
	{
		foreach(SkillData.SkillClass skillClass in newUnlockedSkills.Keys)
		{
			if (newUnlockedSkills[skillClass].Contains(skillType))
			{
				return true;
			}
		}
		return false;
	}

    public void addNewUnlockedSkill(SkillData.SkillClass skillClass, SkillData.SkillType skill)
    {
        // Creates the class list on first use. The Contains check keeps a skill from being listed
        // twice.
        if (!newUnlockedSkills.ContainsKey(skillClass))
        {
            newUnlockedSkills.Add(skillClass, new List<SkillData.SkillType>());
        }
        if (!newUnlockedSkills[skillClass].Contains(skill))
        {
            newUnlockedSkills[skillClass].Add(skill);
        }
    }
    public void removeNewUnlockedSkill(SkillData.SkillType skill)
	{
        // Removes the skill from the first list that holds it, then stops, so the dictionary is
        // not walked further after the list changes.
        foreach(SkillData.SkillClass skillClass in newUnlockedSkills.Keys)
        {
            if (newUnlockedSkills[skillClass].Contains(skill))
            {
                newUnlockedSkills[skillClass].Remove(skill);
                break; // ending foreach/remove
            }
        }
	}

    public int getRequiredSkillRank(SkillData.SkillType skill)
    {
        // Indexes Skills by the enum value, as SkillStatus is indexed elsewhere.
        return Skills[(int)skill].RequiredShipRank;
    }

    public bool shipHasRankForSkill(SkillData.SkillType skill)
    {
        return ShipRank >= getRequiredSkillRank(skill);
    }
	
	public override void UpdateData()
	{
		// Reloads every cached level, the money and the skill flags from DataSettings. The level,
		// rank and slot properties read these cached values, so they are only meaningful after
		// this runs.
		Money =  PanelData<DataSettings>.i.GetHangarMoney();
		CriticalChanceLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_CRITICALCHANCE);
		CriticalDamageLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_CRITICALDAMAGE);
		AmmoDamageLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_AMMODAMAGE);
		AmmoSpeedLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_AMMOSPEED);
		ShieldResistanceLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_SHIELDRESISTANCE);
		ShieldRecoveryLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_SHIELDRESISTANCE);
		SpecialChargeLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_SPECIALCHARGE);
		SpecialDurationLevel = PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_SPECIALDURATION);
		WeaponCooldownLevel =  PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_WEAPONCOOLDOWN);
		WeaponModelLevel =  PanelData<DataSettings>.i.GetStatLevel(DataSettings.KEY_HANGAR_WEAPONMODEL);
		setSkillStatusFromText(PanelData<DataSettings>.i.GetSkillStatus());
	}

    private void checkUpgradedAndPlaySound(Stats.StatType firstStat, Stats.StatType secondStat, int newLevel)
    {
        // Plays the upgrade sound when a stat's value at the new level differs from its value at
        // the level below. With two stats, the sound can play zero, one or two times for one
        // purchase.
        if ( Stats.GetValue(firstStat, Stats.GetEffectiveLevel(firstStat, newLevel)) !=  Stats.GetValue(firstStat, Stats.GetEffectiveLevel(firstStat, newLevel - 1)) )
        {
            playSoundForUpgradedStat();
        }
        if ( Stats.GetValue(secondStat, Stats.GetEffectiveLevel(secondStat, newLevel)) != Stats.GetValue(secondStat, Stats.GetEffectiveLevel(secondStat, newLevel - 1)) )
        {
            playSoundForUpgradedStat();
        }
    }

    private void playSoundForUpgradedStat()
    {
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.StatUpgraded);
    }


	public void Buy(Stats.StatType Stat)
	{
		// Saved before any level changes, so the rank comparison after the switch sees the effect
		// of this purchase alone.
		oldRank = ShipRank;
		int newLevel = 0;
		switch (Stat)
		{
			case Stats.StatType.AmmoDamage:
			case Stats.StatType.AmmoSpeed:
				// Either stat of a pair raises both. newLevel takes the level of the first stat of
				// the pair and is written to both settings keys.
				AmmoDamageLevel = newLevel = ++AmmoDamageLevel;
				AmmoSpeedLevel++;
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_AMMODAMAGE, newLevel);
                PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_AMMOSPEED, newLevel);

                checkUpgradedAndPlaySound(Stats.StatType.AmmoDamage, Stats.StatType.AmmoSpeed, newLevel);
			break;
			case Stats.StatType.CriticalChance:
			case Stats.StatType.CriticalDamage:
				CriticalChanceLevel = newLevel = ++CriticalChanceLevel;
				CriticalDamageLevel++;
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_CRITICALCHANCE, newLevel);
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_CRITICALDAMAGE, newLevel);
                checkUpgradedAndPlaySound(Stats.StatType.CriticalChance, Stats.StatType.CriticalDamage, newLevel);
			break;
			case Stats.StatType.ShieldResistance:
			case Stats.StatType.ShieldRecovery:
				ShieldRecoveryLevel = newLevel = ++ShieldRecoveryLevel;
				ShieldResistanceLevel++;
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_SHIELDRESISTANCE, newLevel);
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_SHIELDRESISTANCE, newLevel);
                checkUpgradedAndPlaySound(Stats.StatType.ShieldRecovery, Stats.StatType.ShieldResistance, newLevel);
			break;
			case Stats.StatType.SpecialCharge:
			case Stats.StatType.SpecialDuration:
				SpecialChargeLevel = newLevel = ++SpecialChargeLevel;
				SpecialDurationLevel++;
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_SPECIALCHARGE, newLevel);
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_SPECIALDURATION, newLevel);
                checkUpgradedAndPlaySound(Stats.StatType.SpecialCharge, Stats.StatType.SpecialDuration, newLevel);
			break;
			case Stats.StatType.WeaponCooldown:
			case Stats.StatType.WeaponModel:
				WeaponModelLevel = newLevel = ++WeaponModelLevel;
				WeaponCooldownLevel++;
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_WEAPONCOOLDOWN, newLevel);
				PanelData<DataSettings>.i.SetStatValue(DataSettings.KEY_HANGAR_WEAPONMODEL, newLevel);
                checkUpgradedAndPlaySound(Stats.StatType.WeaponCooldown, Stats.StatType.WeaponModel, newLevel);
			break;
		}

        // The price is taken at the level just reached. For example, going from level 3 to 4
        // charges GetPrice(Stat, 4). A Stat outside the switch leaves newLevel at 0.
        Money -= Stats.GetPrice(Stat, newLevel);
		PanelData<DataSettings>.i.SetHangarMoney(Money);
		PanelUI<UIHangar>.UI.scaleMoneyUI();
		PanelUI<UIHangar>.UI.PreEnabledUI();

		PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.CoinPicked);

		// Rank changed: the rank display scales, the unlock sound plays and a two-button dialog
		// opens, whose answer goes to newSkillsResponse.
		if (oldRank != ShipRank)
		{
			PanelUI<UIHangar>.UI.scaleRankUI();
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.Unlocked);
	        PanelData<DataDialog>.i.MakeQuestion(Localization.instance.Get(KEY_HANGAR_NEWSKILLS_TITLE),
	        	Localization.instance.Get(KEY_HANGAR_NEWSKILLS_MESSAGE),
        		Localization.instance.Get(KEY_HANGAR_NEWSKILLS_CONTINUE),
        		Localization.instance.Get(KEY_HANGAR_NEWSKILLS_HANGAR),
	            newSkillsResponse);

            // Uses the rank after the purchase, so only skills whose required rank equals that
            // rank are flagged.
            setSkillsFromRankAsNew(ShipRank);
			PanelUI<UIMenu_Bottom>.UI.checkNewSkills();
		}
	}

	private void setSkillsFromRankAsNew(int rank)
	{
        for (int index = 0; index < Skills.Length; index ++)
        {
			// Flags a skill only when its required rank matches exactly and
			// UIItem_Skill.skillHasMeetCriteria accepts it.
			if (Skills[index].RequiredShipRank == rank && UIItem_Skill.skillHasMeetCriteria(Skills[index].Skill))
			{
				addNewUnlockedSkill(Skills[index].Class, Skills[index].Skill);
			}
        }
	}

    public void newSkillsResponse(DataDialog.DialogResponseType response)
    {
        // Starts a coroutine to handle the answer, so the panel coroutines it starts run on this
        // component.
        StartCoroutine(newSkillsResponseC(response));
    }

    IEnumerator newSkillsResponseC(DataDialog.DialogResponseType response)
    {
        // On gamepad, the first answer swaps the hangar panel for the skills panel and any other
        // answer refocuses the hangar. Otherwise, only the second answer switches the bottom
        // menu's skills toggle on.
        if (DataGame.Orientation == DataGame.OrientationType.Gamepad)
        {
            if (response == DataDialog.DialogResponseType.First)
            {
                StartCoroutine(PanelUI<UIHangar>.Disable(true));
                StartCoroutine(PanelUI<UISkills>.Enable(true));
            }
            else
            {
                PanelUI<UIHangar>.UI.Focus();
            }
        }
        else
        {
            if (response == DataDialog.DialogResponseType.Second)
            {
                PanelUI<UIMenu_Bottom>.UI.SkillsToggle.IsOn = true;
            }
        }
        yield break;
    }

	/// <summary>
	/// Parameterless wrappers. Each buys one stat of a pair, which raises both stats of that pair.
	/// </summary>
	public void BuyAmmoDamage()
	{
		Buy(Stats.StatType.AmmoDamage);
	}
	public void BuyCriticalDamage()
	{
		Buy(Stats.StatType.CriticalDamage);
	}
	public void BuyShieldResistance()
	{
		Buy(Stats.StatType.ShieldResistance);
	}
	public void BuySpecialCharge()
	{
		Buy(Stats.StatType.SpecialCharge);
	}
	public void BuyWeaponModel()
	{
		Buy(Stats.StatType.WeaponModel);
	}

	public int GetStageLevelFromHangarStats(bool simple)
	{
        // The starting value of 1 is overwritten on the next line. Rounding happens before the
        // integer division by 9. For example, all five levels at 4 give 4+8+10+6+8 = 36, and 36 /
        // 9 = 4.
        int bestLevel = 1;
        bestLevel = Mathf.RoundToInt(  AmmoDamageLevel * 1f +  CriticalDamageLevel * 2f +  WeaponModelLevel * 2.5f + ShieldResistanceLevel * 1.5f +  SpecialChargeLevel * 2f) / 9;

		if (simple)
		{
			// simple halves the stat part with integer division, so 4 becomes 2 and 5 also becomes
			// 2.
			bestLevel /= 2;
		}

		// every 2 effective slots --> 1 level up
		bestLevel += Mathf.FloorToInt(ShipUsedSlots / 2f);

		// Continuing the example with 5 used slots: floor(2.5) = 2 is added, giving 6, or 4 when
		// simple.
		return bestLevel;
	}

	public int[] GetWorldAndStageFromLevel(int stageLevel)
	{
		// Splits a level into a 1-based world and stage, with ten stages per world. For example,
		// 23 gives world 3, stage 4, and 9 gives world 1, stage 10.
		return new int[] {stageLevel / 10 + 1 , stageLevel % 10 + 1 };
	}

	public decimal GetBattleBossPrice()
	{
		// A quarter of the AmmoDamage price at the halved stage level from the current hangar
		// stats.
		decimal price = Stats.GetPrice(Stats.StatType.AmmoDamage, GetStageLevelFromHangarStats(true))
            * 0.25m;
		return price;
	}

    public EntityData getStatsDataFromStage(int Level, HelperHitEntity owner)
    {
		// Gives every stat the same raw level, each turned into an effective level on its own
		// curve. The owner is passed through to EntityData.
		return getEntityData(Stats.GetEffectiveLevel(Stats.StatType.CriticalChance, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.CriticalDamage, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.AmmoDamage, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.AmmoSpeed, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.ShieldResistance, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.ShieldRecovery, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.SpecialCharge, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.SpecialDuration, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.WeaponCooldown, Level),
            				   Stats.GetEffectiveLevel(Stats.StatType.WeaponModel, Level),
                               owner
        				 );
    }
    public EntityData getPlayerData()
    {
		// Reads the levels from the PanelData<DataHangar>.i instance rather than this, and makes
		// DataPlayer.i the owner.
		return getEntityData(PanelData<DataHangar>.i.CriticalChanceEffectiveLevel,
            				   PanelData<DataHangar>.i.CriticalDamageEffectiveLevel,
            				   PanelData<DataHangar>.i.AmmoDamageEffectiveLevel,
            				   PanelData<DataHangar>.i.AmmoSpeedEffectiveLevel,
            				   PanelData<DataHangar>.i.ShieldResistanceEffectiveLevel,
            				   PanelData<DataHangar>.i.ShieldRecoveryEffectiveLevel,
            				   PanelData<DataHangar>.i.SpecialChargeEffectiveLevel,
            				   PanelData<DataHangar>.i.SpecialDurationEffectiveLevel,
            				   PanelData<DataHangar>.i.WeaponCooldownEffectiveLevel,
            				   PanelData<DataHangar>.i.WeaponModelEffectiveLevel,
                               DataPlayer.i
        				 );
    }

    public EntityData getEntityData(int CriticalChanceEffectiveLevel,
    								   int CriticalDamageEffectiveLevel,
    								   int AmmoDamageEffectiveLevel,
    								   int AmmoSpeedEffectiveLevel,
    								   int ShieldResistanceEffectiveLevel,
    								   int ShieldRecoveryEffectiveLevel,
    								   int SpecialChargeEffectiveLevel,
    								   int SpecialDurationEffectiveLevel,
    								   int WeaponCooldownEffectiveLevel,
    								   int WeaponModelEffectiveLevel,
                                       HelperHitEntity Owner
                                       )
    {
    					// The parameters are effective levels already. Each is turned into a base
    					// value with Stats.GetValue, and the weapon model value is truncated to
    					// int.
    					EntityData statsData = new EntityData(Owner);
						statsData.CriticalChanceBase = Stats.GetValue(Stats.StatType.CriticalChance, CriticalChanceEffectiveLevel);
						statsData.CriticalDamageBase = Stats.GetValue(Stats.StatType.CriticalDamage, CriticalDamageEffectiveLevel);
						statsData.AmmoDamageBase = Stats.GetValue(Stats.StatType.AmmoDamage, AmmoDamageEffectiveLevel);
						statsData.AmmoSpeedBase = Stats.GetValue(Stats.StatType.AmmoSpeed, AmmoSpeedEffectiveLevel);
						statsData.ShieldResistanceBase = Stats.GetValue(Stats.StatType.ShieldResistance, ShieldResistanceEffectiveLevel);
						statsData.ShieldRecoveryBase = Stats.GetValue(Stats.StatType.ShieldRecovery, ShieldRecoveryEffectiveLevel);
						statsData.SpecialChargeBase = Stats.GetValue(Stats.StatType.SpecialCharge, SpecialChargeEffectiveLevel);
						statsData.SpecialDurationBase = Stats.GetValue(Stats.StatType.SpecialDuration, SpecialDurationEffectiveLevel);
						statsData.WeaponCooldownBase = Stats.GetValue(Stats.StatType.WeaponCooldown, WeaponCooldownEffectiveLevel);
						statsData.WeaponModelBase = (int)Stats.GetValue(Stats.StatType.WeaponModel, WeaponModelEffectiveLevel);

						statsData.MaxEnergy = 1000;
						// every 2 weapon models give a homing level
						statsData.HomingLevelBase = statsData.WeaponModelBase - 1 + Mathf.FloorToInt(statsData.WeaponModelBase / 2f);
                        return statsData;
    }


	public static string GetMoneyFormat(decimal Value)
	{
		// N0 rounds to whole units and adds group separators, as in 12,345, depending on the
		// current culture.
		return Value.ToString("N0"); // "N2" for 1.00
	}

	public static string GetPercentFormat(float Value)
	{
		// In a custom format, % multiplies by 100 and the zeros pad to three digits, so 0.5 prints
		// as "050 %".
		return Value.ToString("000 %"); // "P" for sign
	}
    public static string GetSecondsFormat(float Value)
    {
        // The unrecognised s is copied as literal text, so 2.34 prints as "2.3 s".
        return Value.ToString("0.0 s");
    }
	public static string GetDecimalFormat(float Value)
	{
		// Pads to three integer digits with one decimal, so 12.34 prints as "012.3".
		return Value.ToString("000.0");
	}


	public void AddMoneyToBank(decimal GainedMoney)
	{
		// Adds to the stored total rather than the cached Money, then writes it back and refreshes
		// the cache so the two match.
		decimal TotalMoney = PanelData<DataSettings>.i.GetHangarMoney();
		TotalMoney += GainedMoney;
		PanelData<DataSettings>.i.SetHangarMoney(TotalMoney);
		Money = TotalMoney;
	}
}
