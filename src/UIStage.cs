using UnityEngine;

/// <summary>
/// In-game bars and labels: level, stage progress or boss hull, energy, hull and the icons of the
/// equipped skills.
/// </summary>
public class UIStage : PanelUI<UIStage>
{
	public tk2dTextMesh LevelLabel;
	public tk2dUIProgressBar StageBar;
	public tk2dUIProgressBar BossBar;
	public tk2dUIProgressBar EnergyBar;
	public tk2dUIProgressBar HullBar;

	/// <summary>
	/// One icon a skill, indexed by (int)SkillData.SkillType; empty slots are skipped.
	/// </summary>
	public GameObject[] SkillIcons = new GameObject[0];

	/// <summary>
	/// Touch layouts only: hidden while paused.
	/// </summary>
	public GameObject PauseButton;

	public string LevelLabelFormat = "Level {0}";
	public string BossLabelText = "Boss";

	public void SetLevelLabel(int Level)
	{
		Log("Level label: " + Level);
		LevelLabel.text = string.Format(LevelLabelFormat, Level);
	}

	public void SetBossLabel()
	{
		Log("Boss label");
		LevelLabel.text = BossLabelText;
	}

	// The bars are set every frame, so they log only when they cross a tenth.
	public void SetStage(float Value)
	{
		LogStep("Stage bar", StageBar.Value, Value);
		StageBar.Value = Value;
	}

	public void SetBoss(float Value)
	{
		LogStep("Boss bar", BossBar.Value, Value);
		BossBar.Value = Value;
	}

	public void SetEnergy(float Value)
	{
		LogStep("Energy bar", EnergyBar.Value, Value);
		EnergyBar.Value = Value;
	}

	public void SetHull(float Value)
	{
		LogStep("Hull bar", HullBar.Value, Value);
		HullBar.Value = Value;
	}

	void LogStep(string bar, float OldValue, float Value)
	{
		int step = Mathf.CeilToInt(Mathf.Clamp01(Value) * 10f);
		if (step != Mathf.CeilToInt(OldValue * 10f))
			Log(bar + ": " + step * 10 + "%");
	}

	public void SwitchToBossBar()
	{
		Log("Showing boss bar");
		StageBar.gameObject.SetActive(false);
		BossBar.gameObject.SetActive(true);
	}

	public void SwitchToStageBar()
	{
		Log("Showing stage bar");
		BossBar.gameObject.SetActive(false);
		StageBar.gameObject.SetActive(true);
	}

	/// <summary>
	/// Target of the pause button.
	/// </summary>
	public void Pause()
	{
		Log("Pause pressed");
		if (PauseButton != null)
			PauseButton.SetActive(false);
		PanelData<DataStage>.i.TogglePause();
	}

	public void SetUnpausedUI()
	{
		Log("Back to unpaused UI");
		if (PauseButton != null)
			PauseButton.SetActive(true);
	}

	public void updateSkillIconStatus()
	{
		Log("Updating skill icons");
		for (int i = 0; i < SkillIcons.Length; i++)
		{
			if (SkillIcons[i] != null)
				SkillIcons[i].SetActive(PanelData<DataHangar>.i.hasEquipedSkill(i));
		}
	}
}
