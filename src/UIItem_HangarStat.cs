/*
 * Shows one hangar upgrade row: two related stats with bars, the next level's price, the level,
 * and a buy toggle. SetData, called by the hangar panel, fills the labels, animates the bars
 * through UIHangar's static helpers and computes CanBuy. UpdateUI then colors the price and
 * decides whether the buy button shows. Awake wires the buy toggle to DataHangar.Buy and empties
 * the bars, so the first SetData animates them up from zero.
 */
using UnityEngine;
using uSequencer;

public class UIItem_HangarStat : MonoBehaviour
{
    private const string KEY_SHOP_MAXED = "SHOP_MAXED";
    private const string KEY_HANGAR_CRITICAL_DAMAGE = "HANGAR_CRITICAL_DAMAGE";
    private const string KEY_HANGAR_CRITICAL_CHANCE = "HANGAR_CRITICAL_CHANCE";
    private const string KEY_HANGAR_WEAPON_LEVEL = "HANGAR_WEAPON_LEVEL";
    private const string KEY_HANGAR_WEAPON_COOLDOWN = "HANGAR_WEAPON_COOLDOWN";
    private const string KEY_HANGAR_SHIELD_RESISTANCE = "HANGAR_SHIELD_RESISTANCE";
    private const string KEY_HANGAR_SHIELD_RECOVERY = "HANGAR_SHIELD_RECOVERY";
    private const string KEY_HANGAR_SPECIAL_CHARGE = "HANGAR_SPECIAL_CHARGE";
    private const string KEY_HANGAR_SPECIAL_DURATION = "HANGAR_SPECIAL_DURATION";
    private const string KEY_HANGAR_AMMO_DAMAGE = "HANGAR_AMMO_DAMAGE";
    private const string KEY_HANGAR_AMMO_SPEED = "HANGAR_AMMO_SPEED";

    /// <summary>
    /// Set per row in the inspector, and this is what the buy toggle passes to Buy; statType below
    /// is set by SetData and drives the maxed check.
    /// </summary>
    public Stats.StatType StatType;
    public tk2dTextMesh TitleLabel, LevelLabel, PriceLabel;
    public tk2dTextMesh PrimaryLabel, SecondaryLabel;
    public tk2dUIProgressBar PrimaryStatusBar, SecondaryStatusBar;
    public tk2dUIToggleControl BuyButton;

    public GameObject PrimaryMaxed, SecondaryMaxed;

    public bool CanBuy;

    private Stats.StatType statType;

    public float SelectedScaleSize = 1.1f;
    public float SelectedScaleTime = 0.1f;
    public float scaleRatioOnUpgrade = 1.1f;

    private string getStatName(Stats.StatType stat)
    {
        // Any stat type not handled here yields an empty caption.
        switch (stat)
        {
            case Stats.StatType.AmmoDamage:
                return Localization.instance.Get(KEY_HANGAR_AMMO_DAMAGE);

            case Stats.StatType.AmmoSpeed:
                return Localization.instance.Get(KEY_HANGAR_AMMO_SPEED);

            case Stats.StatType.CriticalChance:
                return Localization.instance.Get(KEY_HANGAR_CRITICAL_CHANCE);

            case Stats.StatType.CriticalDamage:
                return Localization.instance.Get(KEY_HANGAR_CRITICAL_DAMAGE);

            case Stats.StatType.ShieldRecovery:
                return Localization.instance.Get(KEY_HANGAR_SHIELD_RECOVERY);

            case Stats.StatType.ShieldResistance:
                return Localization.instance.Get(KEY_HANGAR_SHIELD_RESISTANCE);

            case Stats.StatType.SpecialCharge:
                return Localization.instance.Get(KEY_HANGAR_SPECIAL_CHARGE);

            case Stats.StatType.SpecialDuration:
                return Localization.instance.Get(KEY_HANGAR_SPECIAL_DURATION);

            case Stats.StatType.WeaponCooldown:
                return Localization.instance.Get(KEY_HANGAR_WEAPON_COOLDOWN);

            case Stats.StatType.WeaponModel:
                return Localization.instance.Get(KEY_HANGAR_WEAPON_LEVEL);
        }

        return string.Empty;
    }

    /// <summary>
    /// Price is for the next level; the status values are bar fills in the 0 to 1 range.
    /// </summary>
    public void SetData(Stats.StatType stat1, Stats.StatType stat2,
                        decimal Price, int Level,
						string PrimaryValue, string PrimaryUpgrade, float PrimaryStatus,
						string SecondaryValue, string SecondaryUpgrade, float SecondaryStatus) {

        statType = stat1;
        // A maxed group shows no price and the maxed caption in place of the level.
        if (Stats.statGroupIsMaxed(stat1, Level)) {
            PriceLabel.text = string.Empty;
            LevelLabel.text = Localization.instance.Get(KEY_SHOP_MAXED);
        } else {
            PriceLabel.text = DataHangar.GetMoneyFormat(Price);
            LevelLabel.text = Level.ToString();
        }

        PrimaryLabel.text = string.Format("{0} {1}", getStatName(stat1), PrimaryValue);

        // The maxed marker shows only at exactly 1; a bar animates only when its value changes, so
        // unchanged rows don't replay the fill.
        PrimaryMaxed.SetActiveRecursively(PrimaryStatus == 1f);
        if (PrimaryStatusBar.Value != PrimaryStatus) {
            UIHangar.animateSliderWithFullColor(PrimaryStatusBar, PrimaryStatus);
        }

        SecondaryLabel.text = string.Format("{0} {1}", getStatName(stat2), SecondaryValue);
        SecondaryMaxed.SetActiveRecursively(SecondaryStatus == 1f);

        if (SecondaryStatusBar.Value != SecondaryStatus) {
            UIHangar.animateSliderWithFullColor(SecondaryStatusBar, SecondaryStatus);
        }

        // Buyable only when not maxed and Price is at most the current money; price 500 with money
        // 499 is not buyable.
        CanBuy = !Stats.statGroupIsMaxed(stat1, Level) && Price <= PanelData<DataHangar>.i.Money;

        UpdateUI();
    }

    public void UpdateUI() {
        PriceLabel.color = CanBuy ? Color.green : Color.red;
        checkStatus();
    }

    private void checkStatus() {
        // A maxed group hides the button; otherwise the button shows when the row is buyable, or
        // whenever DataGame's Debug flag is on.
        if (Stats.statGroupIsMaxed(statType)) {
            BuyButton.gameObject.SetActiveRecursively(false);
        } else {
            BuyButton.gameObject.SetActiveRecursively(CanBuy || PanelData<DataGame>.i.Debug);
        }
    }

    private void Awake()
    {
		setUpStateAndMessage ();
		setDefaultValues ();
    }

	private void setUpStateAndMessage() {
        // Every toggle of the buy button, on or off, calls Buy with the inspector StatType.
        BuyButton.OnToggle += a => { PanelData<DataHangar>.i.Buy(StatType); };
	}

	private void setDefaultValues() {
		PriceLabel.text = string.Empty;
		PrimaryStatusBar.Value = 0;
		SecondaryStatusBar.Value = 0;
	}

    public void Select() {
        // Scales to SelectedScaleSize times 1.1 on each axis, which is 1.21 with the default;
        // Unselect returns to unit scale.
        iTweenExtensions.ScaleTo(this.gameObject, SelectedScaleSize * 1.1f * Vector3.one, SelectedScaleTime, 0);
    }

    public void Unselect() {
        iTweenExtensions.ScaleTo(this.gameObject, Vector3.one, SelectedScaleTime, 0);
    }
}
