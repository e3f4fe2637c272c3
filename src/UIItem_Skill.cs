/*
 * Drives one skill entry in the skills panel. It loads localized texts and an icon for a
 * SkillData, then uses the hangar data to decide whether the entry can be toggled and what
 * requirement message to show. Setup or SetupBySkillType looks the data up in the hangar's Skills
 * array, and SetupBySkillData fills in the texts and icon. checkStatusAndSetEnabled must run after
 * setup because it reads SkillSetupData. When the player flips the toggle, checkStateChanged
 * stores the equip state in the hangar data, then checkIncompatibilityAndChangeState may ask about
 * an incompatible class before refreshing the whole skills panel.
 */
using System.Collections;
using UnityEngine;

public class UIItem_Skill : UIItem
{
	/// <summary>
	/// Localization keys for the requirement line. The error texts are format strings that receive
	/// the rank, class or slot count as their single argument.
	/// </summary>
	const string KEY_SKILLS_ERROR_LOW_RANK = "SKILLS_ERROR_LOW_RANK";
	const string KEY_SKILLS_ERROR_REQUIRE_EQUIPED = "SKILLS_ERROR_REQUIRE_EQUIPED";
	const string KEY_SKILLS_ERROR_INCOMPATIBLE_SKILL = "SKILLS_ERROR_INCOMPATIBLE_SKILL";
	const string KEY_SKILLS_ERROR_NOT_ENOUGH_SLOTS = "SKILLS_ERROR_NOT_ENOUGH_SLOTS";
	/// <summary>
	/// Per-skill keys are built by putting SkillData.TitleKey into {0}, so a TitleKey of X looks up
	/// SKILL_X_TITLE, SKILL_X_DESCRIPTION and SKILL_X_SKILLSTATS.
	/// </summary>
	const string KEY_GEN_SKILL_TITLE = "SKILL_{0}_TITLE";
	const string KEY_GEN_SKILL_DESCRIPTION = "SKILL_{0}_DESCRIPTION";
	const string KEY_GEN_SKILL_SKILLSTATS = "SKILL_{0}_SKILLSTATS";
	const string KEY_SKILL_INCOMPATIBLE_TITLE = "SKILL_INCOMPATIBLE_TITLE";
	const string KEY_SKILL_INCOMPATIBLE_MESSAGE = "SKILL_INCOMPATIBLE_MESSAGE";
	const string KEY_SKILL_INCOMPATIBLE_FIRST = "SKILL_INCOMPATIBLE_FIRST";
	const string KEY_SKILL_INCOMPATIBLE_SECOND = "SKILL_INCOMPATIBLE_SECOND";
	/// <summary>
	/// Prefix joined directly to TitleKey to form the message shown when a skill fails its unlock
	/// criterion in skillHasMeetCriteria.
	/// </summary>
	const string KEY_SKILLS_SPECIAL = "SKILL_SPECIAL_";

	public tk2dSlicedSprite SkillBackground;
	public Transform AnimDummy;
	/// <summary>
	/// Used by Setup as the index into the hangar's Skills array, and read by the equip checks and
	/// checkStateChanged. Data passed straight to SetupBySkillData does not change it.
	/// </summary>
	public SkillData.SkillType SkillType;
	public tk2dTextMesh Requirement;
	public tk2dTextMesh SlotCount;
	public tk2dTextMesh Description;
	public tk2dTextMesh SkillStats;
    public SkillData SkillSetupData;
    public tk2dSprite SkillIcon;
    public tk2dTextMesh NewLabel;
	
	/// <summary>
	/// Entry animation: the item starts this far along local x and slides home over the base time
	/// plus a random extra of up to RandomTimeToEnterItems seconds, so several items arrive
	/// staggered.
	/// </summary>
	public float DistanceToEnterItems = 1250.0f;
	public float BaseTimeToEnterItems = 0.25f;
	public float RandomTimeToEnterItems = 0.25f;
	
	/// <summary>
	/// Icon tint when equipped. The unequipped color is also used for the background of an enabled
	/// entry.
	/// </summary>
	public Color EquipedIconColor = Color.white;
	public Color UnequipedIconColor = Color.gray;

    /// <summary>
    /// Maps a skill type to its icon sprite name. All three ShieldRegen levels share one sprite,
    /// and any type not listed falls back to the base shield sprite.
    /// </summary>
    public static string getSkillSpriteName(SkillData.SkillType Skill)
    {
        switch (Skill)
        {
            case SkillData.SkillType.Autocharge: return "Skill_Other_Autocharge";
            case SkillData.SkillType.BonusBoost: return "Skill_Other_BonusBoost";
            case SkillData.SkillType.CrazyMan: return "Skill_Other_Frenzy";
            case SkillData.SkillType.Laser1: return "Skill_Laser_1";
            case SkillData.SkillType.Laser2: return "Skill_Laser_2";
            case SkillData.SkillType.Laser3: return "Skill_Laser_3";
            case SkillData.SkillType.LaserBig: return "Skill_Laser_Big";
            case SkillData.SkillType.LaserDamage: return "Skill_Laser_Strong";
            case SkillData.SkillType.LaserPierce: return "Skill_Laser_Piercing";
            case SkillData.SkillType.MoneyBoost: return "Skill_Other_MoneyPrinter";
            case SkillData.SkillType.Multi1: return "Skill_Multi_1";
            case SkillData.SkillType.Multi2: return "Skill_Multi_2";
            case SkillData.SkillType.Multi3: return "Skill_Multi_3";
            case SkillData.SkillType.Multi4: return "Skill_Multi_4";
            case SkillData.SkillType.MultiBounce: return "Skill_Multi_Bounce";
            case SkillData.SkillType.MultiDamage: return "Skill_Multi_Contusion";
            case SkillData.SkillType.ForceMeteors: return "Skill_Other_Meteor_Field";
            case SkillData.SkillType.Shield: return "Skill_Shield_Base";
            case SkillData.SkillType.ShieldAtraction: return "Skill_Shield_Atraction";
            case SkillData.SkillType.ShieldCompatible: return "Skill_Shield_Compatibility";
            case SkillData.SkillType.ShieldRecovery: return "Skill_Shield_Recovery";
            case SkillData.SkillType.ShieldRegen1: return "Skill_Shield_Safe";
            case SkillData.SkillType.ShieldRegen2: return "Skill_Shield_Safe";
            case SkillData.SkillType.ShieldRegen3: return "Skill_Shield_Safe";
        }
        return "Skill_Shield_Base";
    }
    public string getCurrentSkillSpriteName()
    {
        return getSkillSpriteName(SkillSetupData.Skill);
    }


    public UIItem_Skill Setup()
	{
		return SetupBySkillType(SkillType);
	}
	
	/// <summary>
	/// Casts the enum to an array index, so the hangar's Skills array must be ordered like
	/// SkillData.SkillType.
	/// </summary>
	public UIItem_Skill SetupBySkillType(SkillData.SkillType skillType)
	{
		return SetupBySkillData(PanelData<DataHangar>.i.Skills[(int) skillType]);
	}
	
	/// <summary>
	/// Returns this so the caller can chain the status checks onto setup.
	/// </summary>
	public UIItem_Skill SetupBySkillData(SkillData skillData)
	{
		SkillSetupData = skillData;
		loadTexts();
		loadIcon();
		return this;
	}
	
	private void loadIcon()
	{
		// The sprite id is looked up by name in the icon's sprite collection on every setup.
		SkillIcon.spriteId = SkillIcon.GetSpriteIdByName(getCurrentSkillSpriteName());
	}

	/// <summary>
	/// Sets the toggle from the hangar's equip state. For an unequipped skill, the first matching
	/// case below enables or disables the entry and sets the requirement line. An equipped skill is
	/// always enabled with no message. Both color updates run last because they read the final IsOn
	/// and enabled state.
	/// </summary>
	public void checkStatusAndSetEnabled()
	{
        SelfUI.IsOn = PanelData<DataHangar>.i.hasEquipedSkill(SkillType);
		
		if(SelfUI.IsOn == false)
		{
            // Unlock criteria are checked before rank, so a locked skill shows its own special
            // message even when the rank is also too low.
            if (!skillHasMeetCriteria(SkillSetupData.Skill))
            {
                setStatus(false);
                setErrorText(KEY_SKILLS_SPECIAL + SkillSetupData.TitleKey, SkillSetupData.RequiredShipRank);
            }
			else if(SkillSetupData.RequiredShipRank > PanelData<DataHangar>.i.ShipRank) 
			{
				setStatus(false);
				setErrorText(KEY_SKILLS_ERROR_LOW_RANK, SkillSetupData.RequiredShipRank);
			}
			else if(SkillSetupData.RequiresEquipedClass() && PanelData<DataHangar>.i.hasEquipedSkillClass(SkillSetupData.RequiredEquipedClass) == false)
			{
				setStatus(false);
				setErrorText(KEY_SKILLS_ERROR_REQUIRE_EQUIPED, SkillSetupData.RequiredEquipedClass);
			}
			else if(SkillSetupData.IsBaseSkill && PanelData<DataHangar>.i.hasEquipedSkillClass(SkillSetupData.Class) && PanelData<DataHangar>.i.getEquipedBaseSlots() + PanelData<DataHangar>.i.ShipFreeSlots >= SkillSetupData.RequiredSlotCount) 
			{
				setStatus(true);
				setErrorText(string.Empty);
			}
			else if(SkillSetupData.IsBaseSkill && PanelData<DataHangar>.i.hasEquipedSkillClass(SkillSetupData.IncompatibleEquipedClass) && PanelData<DataHangar>.i.getEquipedClassSlots(SkillSetupData.IncompatibleEquipedClass) + PanelData<DataHangar>.i.ShipFreeSlots >= SkillSetupData.RequiredSlotCount)
			{
				setStatus(true);
				setErrorText(string.Empty);
			}
			else if(PanelData<DataHangar>.i.ShipFreeSlots < SkillSetupData.RequiredSlotCount)
			{
				// Too few free slots: a shield regen level is still enabled when a higher level is
				// equipped. It is also enabled when hasEnoughSlots finds that an equipped lower
				// level plus the free slots is enough.
				if(
					(SkillType == SkillData.SkillType.ShieldRegen1 && (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRegen2) || PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRegen3)))
					|| (SkillType == SkillData.SkillType.ShieldRegen2 && (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRegen3) || hasEnoughSlots(SkillType)))
					|| (SkillType == SkillData.SkillType.ShieldRegen3 && hasEnoughSlots(SkillData.SkillType.ShieldRegen3))
				  )
				{
					setStatus(true);
					setErrorText(string.Empty);
				}
				else
				{
					setStatus(false);
					setErrorText(KEY_SKILLS_ERROR_NOT_ENOUGH_SLOTS, SkillSetupData.RequiredSlotCount);
				}
			}
			else
			{
				setStatus(true);
				setErrorText(string.Empty);
			}
		}
		else
		{
			setStatus(true);
			setErrorText(string.Empty);
		}
		
		updateIconColor();
		updateBackgroundColor();
	}
	
	/// <summary>
	/// Besides the base behavior, colors the slot count green when the entry can be toggled and red
	/// when it cannot.
	/// </summary>
	public override void setStatus(bool Enabled)
	{
		base.setStatus(Enabled);
		SlotCount.color = Enabled ? Color.green : Color.red;
	}
	
	/// <summary>
	/// Counts the slots of an equipped lower shield regen level as free. For example, 1 free slot
	/// plus 1 slot from ShieldRegen1 meets a ShieldRegen2 that needs 2. ShieldRegen3 tries
	/// ShieldRegen1 first, then ShieldRegen2. Any other skill, or no equipped lower level, gives
	/// false.
	/// </summary>
	private bool hasEnoughSlots(SkillData.SkillType skill)
	{
		switch(skill)
		{
		case SkillData.SkillType.ShieldRegen2:
			if(PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRegen1))
				return (PanelData<DataHangar>.i.ShipFreeSlots + PanelData<DataHangar>.i.Skills[(int) SkillData.SkillType.ShieldRegen1].RequiredSlotCount) >= PanelData<DataHangar>.i.Skills[(int) skill].RequiredSlotCount;
			break;
			
		case SkillData.SkillType.ShieldRegen3:
			if(PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRegen1))
				return (PanelData<DataHangar>.i.ShipFreeSlots + PanelData<DataHangar>.i.Skills[(int) SkillData.SkillType.ShieldRegen1].RequiredSlotCount) >= PanelData<DataHangar>.i.Skills[(int) skill].RequiredSlotCount;
			
			if(PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRegen2))
				return (PanelData<DataHangar>.i.ShipFreeSlots + PanelData<DataHangar>.i.Skills[(int) SkillData.SkillType.ShieldRegen2].RequiredSlotCount) >= PanelData<DataHangar>.i.Skills[(int) skill].RequiredSlotCount;
			break;
		}
		
		return false;
	}

	/// <summary>
	/// Shows the new label only when both the skill and its class are flagged as newly unlocked.
	/// The skill's flag is cleared at once, so the label appears on one showing only.
	/// </summary>
	public void checkNewSkill()
	{
		if (PanelData<DataHangar>.i.hasNewUnlockedSkillClass(SkillSetupData.Class) && PanelData<DataHangar>.i.hasNewUnlockedSkill(SkillSetupData.Skill))
		{
			NewLabel.gameObject.SetActive(true);
			PanelData<DataHangar>.i.removeNewUnlockedSkill(SkillSetupData.Skill);
		}
		else
		{
			NewLabel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only the six listed skills have an extra unlock condition, read from the settings data;
	/// every other skill passes.
	/// </summary>
	public static bool skillHasMeetCriteria(SkillData.SkillType skill)
	{
		switch (skill)
		{
			case SkillData.SkillType.Laser3: return PanelData<DataSettings>.i.GetLaser3UnlockStatus();
			case SkillData.SkillType.Multi4: return PanelData<DataSettings>.i.GetMulti4UnlockStatus();
			case SkillData.SkillType.ShieldCompatible: return PanelData<DataSettings>.i.GetShieldCompatibleUnlockStatus();
			case SkillData.SkillType.Autocharge: return PanelData<DataSettings>.i.GetAutochargeUnlockStatus();
            case SkillData.SkillType.ForceMeteors: return PanelData<DataSettings>.i.GetMeteorFieldUnlockStatus();
            case SkillData.SkillType.MoneyBoost: return PanelData<DataSettings>.i.GetMoneyPrinterUnlockStatus();
			default: return true;
		}
	}
	
	private void updateIconColor()
	{
		if(SelfUI.IsOn)
			SkillIcon.color = EquipedIconColor;
		else
			SkillIcon.color = UnequipedIconColor;
	}
	
	private void updateBackgroundColor()
	{
		// The background follows the toggle component's enabled flag and uses the inherited
		// DisabledColor when it is off.
		if(SelfUI.enabled)
			SkillBackground.color = UnequipedIconColor;
		else SkillBackground.color = DisabledColor;
	}
	
	private void loadTexts()
	{
		Requirement.text = string.Empty;
		TitleLabel.text = Localization.instance.Get(string.Format(KEY_GEN_SKILL_TITLE, SkillSetupData.TitleKey));
		Description.text = Localization.instance.Get(string.Format(KEY_GEN_SKILL_DESCRIPTION, SkillSetupData.TitleKey));
		SkillStats.text = Localization.instance.Get (string.Format(KEY_GEN_SKILL_SKILLSTATS, SkillSetupData.TitleKey));
		// Counts of one or less get no plural s, so 1 shows "1 slot" and 3 shows "3 slots".
		SlotCount.text = string.Format("{0} slot{1}", SkillSetupData.RequiredSlotCount, SkillSetupData.RequiredSlotCount <= 1 ? string.Empty : "s");
	}
	
	/// <summary>
	/// Looks up the localized format string, then inserts the single value, for example the
	/// required rank into the low-rank message.
	/// </summary>
	private void setErrorText(string errorTextKey, object errorData)
	{
		setErrorText(string.Format(Localization.instance.Get(errorTextKey), errorData));
	}
	
	private void setErrorText(string text)
	{
		Requirement.text = text;
	}

	#region Animations
	
		public void setExclusiveParent(Transform parentTransform)
	{
		
	}
	
	public void enterSkillItem()
	{
		// Keeps the dummy's current y and z but targets local x 0, so the item always ends at x 0
		// whatever its earlier offset.
		Vector3 defaultLocalPosition = AnimDummy.transform.localPosition;
		defaultLocalPosition.x = 0;
        Vector3 startLocalPosition = new Vector3(DistanceToEnterItems, defaultLocalPosition.y, defaultLocalPosition.z);
		
		AnimDummy.transform.localPosition = startLocalPosition;
		
		// With the default values the slide lasts between 0.25 and 0.5 seconds.
		AnimDummy.gameObject.MoveTo(defaultLocalPosition, BaseTimeToEnterItems + Random.Range(0.0f, RandomTimeToEnterItems), 0, EaseType.easeOutSine, true);
		checkNewSkill();
	}
	
	#endregion
	
	/// <summary>
	/// Equipping a base skill while its incompatible class is equipped asks the player first and
	/// leaves the refresh to IncompatibilityResponse. Unequipping a base skill of the current class
	/// starts a delayed check for leftover skills of that class alongside the normal refresh.
	/// </summary>
	private void checkIncompatibilityAndChangeState(bool state)
	{
		if(state && SkillSetupData.IsBaseSkill && PanelData<DataHangar>.i.hasEquipedSkillClass(SkillSetupData.IncompatibleEquipedClass))
		{
			PanelData<DataDialog>.i.MakeQuestion(
				string.Format(Localization.instance.Get(KEY_SKILL_INCOMPATIBLE_TITLE), SkillSetupData.Class),
				string.Format(Localization.instance.Get(KEY_SKILL_INCOMPATIBLE_MESSAGE), SkillSetupData.IncompatibleEquipedClass, SkillSetupData.IncompatibleEquipedClass), 
				Localization.instance.Get(KEY_SKILL_INCOMPATIBLE_FIRST), 
				Localization.instance.Get(KEY_SKILL_INCOMPATIBLE_SECOND)
				, IncompatibilityResponse
			);
		}
		else if(state == false && SkillSetupData.IsBaseSkill && PanelData<DataHangar>.i.currentSkillClass == SkillSetupData.Class)
		{
			StartCoroutine(checkPendingSkills());
			processNormalChange(state);
		}
		else processNormalChange(state);
	}
	
	/// <summary>
	/// Which answer confirms depends on the input mode: First with a gamepad, Second otherwise.
	/// Confirming unequips the incompatible class's skills and refreshes. Any other answer switches
	/// this toggle back off.
	/// </summary>
	public void IncompatibilityResponse(DataDialog.DialogResponseType Response)
	{
		if(DataGame.Orientation == DataGame.OrientationType.Gamepad)
		{
			if(Response == DataDialog.DialogResponseType.First)
			{
				PanelData<DataHangar>.i.unequipSkillsFromClass(SkillSetupData.IncompatibleEquipedClass);
				processNormalChange(true);
			}
			else SelfUI.IsOn = false;
		}
		else
		{
			if(Response == DataDialog.DialogResponseType.Second)
			{
				PanelData<DataHangar>.i.unequipSkillsFromClass(SkillSetupData.IncompatibleEquipedClass);
				processNormalChange(true);
			}
			else SelfUI.IsOn = false;
		}
	}
	
	/// <summary>
	/// Runs the base toggle handling, then rebuilds the whole skills panel, since slot and class
	/// checks of other entries depend on what is equipped, and gives the panel focus again.
	/// </summary>
	private void processNormalChange(bool state)
	{
        base.checkStateChanged(SelfUI);
		PanelUI<UISkills>.UI.updateSkillUI();
		PanelUI<UISkills>.UI.Focus();
	}
	
	/// <summary>
	/// Waits a quarter second, then checks the class. If it no longer counts as equipped but still
	/// holds slots, all of its skills are unequipped and the panel is refreshed.
	/// </summary>
	private IEnumerator checkPendingSkills()
	{
		yield return new WaitForSeconds(0.25f);
        if (!PanelData<DataHangar>.i.hasEquipedSkillClass(SkillSetupData.Class) && PanelData<DataHangar>.i.getEquipedClassSlots(SkillSetupData.Class) > 0)
        {
            PanelData<DataHangar>.i.unequipSkillsFromClass(SkillSetupData.Class);
            PanelUI<UISkills>.UI.updateSkillUI();
        }
	}
	
	/// <summary>
	/// Skill toggles never let the base class play its sound.
	/// </summary>
	protected override bool canPlaySound()
	{
		return false;
	}
	
	/// <summary>
	/// Ignored unless the skills panel is showing. The hangar data is updated before the
	/// incompatibility check, so that check and the panel refresh see the new equip state.
	/// </summary>
	public override void checkStateChanged(tk2dUIToggleButton button)
	{
		if (PanelUI<UISkills>.IsShowing)
		{
			PanelData<DataHangar>.i.setSkillEquipStatus(SkillType, button.IsOn);
			checkIncompatibilityAndChangeState(button.IsOn);
		}
	}
}
