/*
 * Describes one skill: its class and type, the ship rank and slot count it requires, and an
 * equipped class that it needs or excludes.
 */
using UnityEngine;

public struct SkillData
{
	public enum SkillClass
	{
		None = 0,
		Laser = 1,
		MultiShoot = 2,
		Shield = 3,
		Misc = 4
	}
	
	public enum SkillType
	{
		Laser1 = 0,
		Laser2 = 1,
		Laser3 = 2,
		LaserPierce = 3,
		LaserBig = 4,
		LaserDamage = 5,
		
		Multi1 = 6,
		Multi2 = 7,
		Multi3 = 8,
		Multi4 = 9,
		MultiBounce = 10,
		MultiDamage = 11,
		
		Shield = 12,
		ShieldRecovery = 13,
		ShieldRegen1 = 14,
		ShieldRegen2 = 15,
		ShieldRegen3 = 16,
		ShieldAtraction = 17,
		ShieldCompatible = 18,
		
		BonusBoost = 19,
		Autocharge = 20,
		MoneyBoost = 21,
		CrazyMan = 22,
		ForceMeteors = 23
	}
	
	public string TitleKey;
	public int RequiredShipRank;
	public int RequiredSlotCount;
	public SkillClass Class;
	public SkillType Skill;
	public SkillClass RequiredEquipedClass;
	public SkillClass IncompatibleEquipedClass;
	public bool IsBaseSkill;
	
	/// <summary>
	/// None in RequiredEquipedClass or IncompatibleEquipedClass means there is no constraint, which
	/// these two checks report.
	/// </summary>
	public bool RequiresEquipedClass()
	{
		return RequiredEquipedClass != SkillClass.None;
	}
	
	public bool HasIncompatibleEquipedClass()
	{
		return IncompatibleEquipedClass != SkillClass.None;
	}
}
