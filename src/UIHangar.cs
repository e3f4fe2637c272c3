/*
 * Drives the hangar upgrade panel. PreEnabledUI reads money, ship rank and every upgrade level
 * from the DataHangar singleton and pushes them into the five stat rows. Those rows animate their
 * bars through the static fillSliderC coroutine defined here. Gamepad input moves a highlight over
 * StatItems: currentStat wraps over 0..4, and cursorPosition tracks the highlight's slot among
 * three positions, tweening StatList when the highlight passes either end. The money and rank
 * labels pulse through scaleMoneyUI and scaleRankUI, which rely on the resting scales that Awake
 * captures.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using uSequencer;

public class UIHangar: PanelUI<UIHangar> {

    private const string KEY_HANGAR_RANK = "HANGAR_RANK";

    public tk2dTextMesh MoneyLabel;
    public UIItem_HangarStat AmmoStat;
    public UIItem_HangarStat CriticalStat;
    public UIItem_HangarStat ShieldStat;
    public UIItem_HangarStat SpecialStat;
    public UIItem_HangarStat WeaponStat;

    public tk2dTextMesh ShipRankLabel;
    public tk2dUIProgressBar ShipLevelBar;
    public GameObject StatList;

    public UIItem_HangarStat[] StatItems;

    public GameObject BuyButton;
    public GameObject Selector;

    /// <summary>
    /// Joined with the ship rank number to form the key of the rank's localized name, so rank 3
    /// uses this prefix followed by "3".
    /// </summary>
    public string LocalizationRankKey = "HANGAR_RANK_";
	/// <summary>
	/// Resting scales captured in Awake; pulses always ease back to these rather than to the
	/// current scale, so rapid repeated pulses don't compound.
	/// </summary>
	private Vector3 moneyScale;
	private Vector3 rankScale;
	/// <summary>
	/// With 1.1 a label jumps to 110% of its resting scale before easing back.
	/// </summary>
	public float scaleOnBuyRatio = 1.1f;

	public Color FullStatColor = new Color(1.0f, 0.98f, 0.0f, 1.0f);
	public Color PendingStatColor = Color.blue;

    public float GamepadDisplacement = 10f; 
    /// <summary>
    /// Index into StatItems of the highlighted row; the pad handlers wrap it within 0..4, so
    /// StatItems must hold five rows.
    /// </summary>
    private int currentStat;
    /// <summary>
    /// Slot of the highlight among three positions, kept in 0..2; stepping past either end scrolls
    /// StatList instead.
    /// </summary>
    private int cursorPosition;
    private UIPositionBar positionBar;
    public static float sliderAnimationDuration = 0.2f;
    /// <summary>
    /// Found among the children on first use and configured once; later reads return the cached
    /// component.
    /// </summary>
    private UIPositionBar PositionBar {
        get {
            if (positionBar == null) {
                positionBar = gameObject.GetComponentInChildren<UIPositionBar>();
                positionBar.Setup(5.0f);
            }

            return positionBar;
        }
    }

    /// <summary>
    /// Refreshes every label and bar before the panel shows. Each row gets the next level's price
    /// and its current level. For each of its two stats it also gets the value at the effective
    /// level, a preview at the effective level plus one, and a bar status taken from the raw level.
    /// </summary>
    public override void PreEnabledUI ()
    {
        MoneyLabel.text = DataHangar.GetMoneyFormat(PanelData<DataHangar>.i.Money);

        // The rank format receives the rank number as {0} and the localized rank name as {1}.
        ShipRankLabel.text = string.Format(Localization.instance.Get(KEY_HANGAR_RANK), PanelData<DataHangar>.i.ShipRank, Localization.instance.Get(LocalizationRankKey + PanelData<DataHangar>.i.ShipRank));
        ShipLevelBar.Value = Stats.GetStatus(Stats.StatType.ShipRank, PanelData<DataHangar>.i.ShipLevel);

        //Ammo
        AmmoStat.SetData(Stats.StatType.AmmoDamage, Stats.StatType.AmmoSpeed, 
						 Stats.GetPrice(Stats.StatType.AmmoDamage, PanelData<DataHangar>.i.AmmoDamageLevel + 1),
                         PanelData<DataHangar>.i.AmmoDamageLevel,
						 Stats.GetValue(Stats.StatType.AmmoDamage, PanelData<DataHangar>.i.AmmoDamageEffectiveLevel).ToString("N0"),
						 Stats.GetValue(Stats.StatType.AmmoDamage, PanelData<DataHangar>.i.AmmoDamageEffectiveLevel+1).ToString("N0"),
						 Stats.GetStatus(Stats.StatType.AmmoDamage, PanelData<DataHangar>.i.AmmoDamageLevel),

						 string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.AmmoSpeed, PanelData<DataHangar>.i.AmmoSpeedEffectiveLevel)),
						 string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.AmmoSpeed, PanelData<DataHangar>.i.AmmoSpeedEffectiveLevel + 1)),
						 Stats.GetStatus(Stats.StatType.AmmoSpeed, PanelData<DataHangar>.i.AmmoSpeedLevel));
		
		// Percent formats multiply by 100 and round, so a chance of 0.25 reads as 25 percent and
		// "+{0:P0}" adds a leading plus sign.
		CriticalStat.SetData(Stats.StatType.CriticalChance, Stats.StatType.CriticalDamage, 
						 Stats.GetPrice(Stats.StatType.CriticalChance, PanelData<DataHangar>.i.CriticalChanceLevel + 1),
						 PanelData<DataHangar>.i.CriticalChanceLevel,
						 
						 string.Format("{0:P0}", Stats.GetValue(Stats.StatType.CriticalChance, PanelData<DataHangar>.i.CriticalChanceEffectiveLevel)),
						 string.Format("{0:P0}", Stats.GetValue(Stats.StatType.CriticalChance, PanelData<DataHangar>.i.CriticalChanceEffectiveLevel + 1)),
                         Stats.GetStatus(Stats.StatType.CriticalChance, PanelData<DataHangar>.i.CriticalChanceLevel), 

						 string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.CriticalDamage, PanelData<DataHangar>.i.CriticalDamageEffectiveLevel)),
						 string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.CriticalDamage, PanelData<DataHangar>.i.CriticalDamageEffectiveLevel + 1)),
						 Stats.GetStatus(Stats.StatType.CriticalDamage, PanelData<DataHangar>.i.CriticalDamageLevel));

		ShieldStat.SetData(Stats.StatType.ShieldResistance, Stats.StatType.ShieldRecovery,
						 Stats.GetPrice(Stats.StatType.ShieldResistance, PanelData<DataHangar>.i.ShieldResistanceLevel + 1),
						 PanelData<DataHangar>.i.ShieldResistanceLevel,
						 
						 Stats.GetValue(Stats.StatType.ShieldResistance, PanelData<DataHangar>.i.ShieldResistanceEffectiveLevel).ToString("N0"),
						 Stats.GetValue(Stats.StatType.ShieldResistance, PanelData<DataHangar>.i.ShieldResistanceEffectiveLevel + 1).ToString("N0"),
						 Stats.GetStatus(Stats.StatType.ShieldResistance, PanelData<DataHangar>.i.ShieldResistanceLevel), 

						 string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.ShieldRecovery, PanelData<DataHangar>.i.ShieldRecoveryEffectiveLevel)),
						 string.Format("+{0:P0}", Stats.GetValue(Stats.StatType.ShieldRecovery, PanelData<DataHangar>.i.ShieldRecoveryEffectiveLevel + 1)),
						 Stats.GetStatus(Stats.StatType.ShieldRecovery, PanelData<DataHangar>.i.ShieldRecoveryLevel));

		// P2 keeps two decimals, so a charge of 0.0125 reads +1.25 percent; a duration of 1.5
		// reads 1.50s.
		SpecialStat.SetData(Stats.StatType.SpecialCharge, Stats.StatType.SpecialDuration,
						 Stats.GetPrice(Stats.StatType.SpecialCharge, PanelData<DataHangar>.i.SpecialChargeLevel + 1),
						 PanelData<DataHangar>.i.SpecialChargeLevel,

						 string.Format("+{0:P2}", Stats.GetValue(Stats.StatType.SpecialCharge, PanelData<DataHangar>.i.SpecialChargeEffectiveLevel)),
						 string.Format("+{0:P2}", Stats.GetValue(Stats.StatType.SpecialCharge, PanelData<DataHangar>.i.SpecialChargeEffectiveLevel + 1)),
						 Stats.GetStatus(Stats.StatType.SpecialCharge, PanelData<DataHangar>.i.SpecialChargeLevel), 

						 string.Format("{0:N2}s", Stats.GetValue(Stats.StatType.SpecialDuration, PanelData<DataHangar>.i.SpecialDurationEffectiveLevel)),
						 string.Format("{0:N2}s", Stats.GetValue(Stats.StatType.SpecialDuration, PanelData<DataHangar>.i.SpecialDurationEffectiveLevel + 1)),
						 Stats.GetStatus(Stats.StatType.SpecialDuration, PanelData<DataHangar>.i.SpecialDurationLevel));

		// The weapon model value is shown as a level tag, e.g. value 3 reads L3.
		WeaponStat.SetData(Stats.StatType.WeaponModel, Stats.StatType.WeaponCooldown,
						 Stats.GetPrice(Stats.StatType.WeaponModel, PanelData<DataHangar>.i.WeaponModelLevel + 1),
						 PanelData<DataHangar>.i.WeaponModelLevel,
						 
						 string.Format("L{0}", Stats.GetValue(Stats.StatType.WeaponModel, PanelData<DataHangar>.i.WeaponModelEffectiveLevel)),
						 string.Format("L{0}", Stats.GetValue(Stats.StatType.WeaponModel, PanelData<DataHangar>.i.WeaponModelEffectiveLevel + 1)),
						 Stats.GetStatus(Stats.StatType.WeaponModel, PanelData<DataHangar>.i.WeaponModelLevel), 

						 string.Format("{0:P0}", Stats.GetValue(Stats.StatType.WeaponCooldown, PanelData<DataHangar>.i.WeaponCooldownEffectiveLevel)),
						 string.Format("{0:P0}", Stats.GetValue(Stats.StatType.WeaponCooldown, PanelData<DataHangar>.i.WeaponCooldownEffectiveLevel + 1)),
						 Stats.GetStatus(Stats.StatType.WeaponCooldown, PanelData<DataHangar>.i.WeaponCooldownLevel));

		AmmoStat.UpdateUI();
		CriticalStat.UpdateUI();
		ShieldStat.UpdateUI();
		SpecialStat.UpdateUI();
		WeaponStat.UpdateUI();

        // In gamepad orientation, the highlight, buy button and selector are restored for the row
        // that currentStat kept from before.
        if (Orientation == DataGame.OrientationType.Gamepad) {
            selectStat();
        }
    }

    /// <summary>
    /// Hosted on DataGame's singleton, so the coroutine does not run on the caller's object; this
    /// variant leaves the bar color unchanged.
    /// </summary>
    public static void animateSliderNoColor(tk2dUIProgressBar UISlider, float sliderValue) {
        PanelData<DataGame>.i.StartCoroutine(fillSliderC(UISlider, sliderValue, false));
    }

    public static void animateSliderWithFullColor(tk2dUIProgressBar UISlider, float sliderValue) {
        PanelData<DataGame>.i.StartCoroutine(fillSliderC(UISlider, sliderValue, true));
    }

    /// <summary>
    /// Moves the bar toward the target once per frame using a lerp factor of 1 minus the remaining
    /// fraction. With 0.2 s and 0.05 s frames, the factor runs 0, 0.25, 0.5, 0.75, then the loop
    /// exits.
    /// </summary>
    public static IEnumerator fillSliderC(tk2dUIProgressBar UISlider, float newSliderValue, bool colorFullBar) {
        float remainingAnimationTime = sliderAnimationDuration;
        float currentValue = UISlider.Value;
        float targetValue = newSliderValue > 0f ? newSliderValue : 1f;
        while (remainingAnimationTime > 0f) {
            UISlider.Value = Mathf.Lerp(currentValue, targetValue, 1.0f - remainingAnimationTime / sliderAnimationDuration);
            remainingAnimationTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The last lerp step never reaches 1, so the exact value is set once the time runs out.
        UISlider.Value = newSliderValue;
        if (colorFullBar) {
            // Only an exactly full value of 1 gets FullStatColor; every other value gets
            // PendingStatColor.
            UISlider.clippedSpriteBar.color = newSliderValue == 1f ? PanelUI<UIHangar>.UI.FullStatColor : PanelUI<UIHangar>.UI.PendingStatColor;
        }
    }

	/// <summary>
	/// Jumps the label to scaleOnBuyRatio times its resting scale and eases it back over 0.15 s;
	/// this needs Awake to have set moneyScale.
	/// </summary>
	public void scaleMoneyUI() {
		buyScale = moneyScale * scaleOnBuyRatio;
		MoneyLabel.transform.localScale = buyScale;
		iTweenExtensions.ScaleTo(MoneyLabel.gameObject, moneyScale, 0.15f, 0, EaseType.easeOutSine);
	}
	
	public void scaleRankUI() {
		upgradeRankScale = rankScale * scaleOnBuyRatio;
		ShipRankLabel.transform.localScale = upgradeRankScale;
		iTweenExtensions.ScaleTo(ShipRankLabel.gameObject, rankScale, 0.15f, 0, EaseType.easeOutSine);
	}

    private Vector3 buyScale;
	private Vector3 upgradeRankScale;

	/// <summary>
	/// Captures the resting label scales before any pulse can change them.
	/// </summary>
	private void Awake() {
		moneyScale = MoneyLabel.transform.localScale;
		rankScale = ShipRankLabel.transform.localScale;
    }

    /// <summary>
    /// Polled with the pad state. Action2 returns focus to the gamepad menu and disables this
    /// panel; Action1 flips the highlighted row's buy toggle.
    /// </summary>
    public override void processPadControls() {

        if (pad.DPadDown.WasPressed) {
            increaseStat();
        }

        if (pad.DPadUp.WasPressed) {
            decreaseStat();
        }

        if (pad.Action2.WasPressed) {
            PanelUI<UIMenu_Gamepad>.UI.Focus();
            StartCoroutine(Disable(true));
        }

        if (pad.Action1.WasPressed) {
            // A press on a row that cannot be bought does nothing.
            if (StatItems[currentStat].CanBuy) {
                StatItems[currentStat].BuyButton.IsOn = !StatItems[currentStat].BuyButton.IsOn;
            }
        }
    }

    /// <summary>
    /// Moves the highlight one row down, wrapping 4 to 0. Starting at row 0 with cursor 0: rows 1
    /// and 2 only move the cursor, rows 3 and 4 each scroll one step, and the wrap to row 0 jumps
    /// back two steps, cancelling the offset and resetting the cursor to 0.
    /// </summary>
    private void increaseStat() {
        int lastStat = currentStat;
        currentStat++;

        if (currentStat > 4) {
            currentStat = 0;
        }

        if (statIsEnabled()) {
            unselectStat(lastStat);
            selectStat();

            cursorPosition++;
            if (cursorPosition > 2) { //this variable handles the position in the scrolling
                cursorPosition = 2;
                scrollDown(); //always move
            }
        } else {
            currentStat = lastStat;
        }
    }

    /// <summary>
    /// Mirror of increaseStat. Going up from row 0 wraps to 4, and scrollUp then jumps two steps
    /// the other way and puts the cursor at 2.
    /// </summary>
    private void decreaseStat() {
        int lastStat = currentStat;
        currentStat--;

        if (currentStat < 0) {
            currentStat = 4;
        }

        if (statIsEnabled()) {
            unselectStat(lastStat);
            selectStat();

            cursorPosition--;
            if (cursorPosition < 0) { //this variable handles the position in the scrolling
                cursorPosition = 0;
                scrollUp(); //always move
            }
        } else {
            currentStat = lastStat;
        }
    }

    private bool statIsEnabled() {
        return true;
    }

    /// <summary>
    /// The shared buy button is shown only when the highlighted row can be bought.
    /// </summary>
    private void selectStat() {
        StatItems[currentStat].Select();
        BuyButton.SetActive(StatItems[currentStat].CanBuy);

        Vector3 newPosition = StatItems[currentStat].transform.position;
        newPosition.x += 5f; //cursor displacement
        newPosition.z += 0.4f; //not to obscure other items

        Selector.SetActive(true);
        Selector.transform.position = newPosition;

        PositionBar.UpdatePosition(currentStat);
    }

    private void unselectStat(int index) {
        StatItems[index].Unselect();
    }

    /// <summary>
    /// Reached only with cursorPosition pinned at 2; the wrap case is recognized by currentStat
    /// having become 0.
    /// </summary>
    private void scrollDown() {
        if (cursorPosition == 2 && currentStat == 0) { //from last to first
            MoveTo(StatList, StatList.transform.localPosition + Vector3.down * GamepadDisplacement * 2f); //multiply by 2 to jump rows
            cursorPosition = 0;
        } else {
            MoveTo(StatList, StatList.transform.localPosition += Vector3.up * GamepadDisplacement);
        }
    }

    /// <summary>
    /// Reached only with cursorPosition pinned at 0; currentStat 4 means the highlight wrapped from
    /// the first row.
    /// </summary>
    private void scrollUp() {
        if (cursorPosition == 0 && currentStat == 4) { //from first to last
            MoveTo(StatList, StatList.transform.localPosition + Vector3.up * GamepadDisplacement * 2f); //multiply by 2 to jump rows
            cursorPosition = 2;
        } else {
            MoveTo(StatList, StatList.transform.localPosition += Vector3.down * GamepadDisplacement);
        }
    }

    private void MoveTo(GameObject target, Vector3 newPosition) {
        iTween.MoveTo(target, iTween.Hash(
            "position", newPosition, 
            "time", 0.15f,
            "islocal", true,
            "delay", 0f)); 
    }
}
