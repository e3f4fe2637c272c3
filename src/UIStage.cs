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

	// The bars are set every frame, so they do not log.
	public void SetStage(float Value)
	{
		StageBar.Value = Value;
	}

	public void SetBoss(float Value)
	{
		BossBar.Value = Value;
	}

	public void SetEnergy(float Value)
	{
		EnergyBar.Value = Value;
	}

	public void SetHull(float Value)
	{
		HullBar.Value = Value;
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
