using UnityEngine;

/// <summary>
/// Skill screen: one UIItem_Skill tile a skill. The tiles are set up and slide in when the panel
/// opens, and are checked again after every equip change.
/// </summary>
public class UISkills : PanelUI<UISkills>
{
	public UIItem_Skill[] SkillItems = new UIItem_Skill[0];

	private int selectedSkill = 0;

	public override void PreEnabledUI()
	{
		Log("Setting up skill tiles");
		for (int i = 0; i < SkillItems.Length; i++)
		{
			SkillItems[i].Setup();
		}
		updateSkillUI();
		// enterSkillItem also clears the NEW marks, so the menus check for new skills afterwards.
		for (int i = 0; i < SkillItems.Length; i++)
		{
			SkillItems[i].enterSkillItem();
		}
		if (Orientation == DataGame.OrientationType.Gamepad)
		{
			PanelUI<UIMenu_Gamepad>.UI.checkNewSkills();
		}
		else
		{
			PanelUI<UIMenu_Bottom>.UI.checkNewSkills();
		}
	}

	/// <summary>
	/// Checks every tile against the equipped skills and free slots.
	/// </summary>
	public void updateSkillUI()
	{
		Log("Updating skill tiles");
		for (int i = 0; i < SkillItems.Length; i++)
		{
			SkillItems[i].checkStatusAndSetEnabled();
		}
		highlightSelected(true);
	}

	public override void processPadControls()
	{
		if (SkillItems.Length == 0)
			return;

		if (pad.DPadDown.WasPressed)
		{
			highlightSelected(false);
			selectedSkill++;
			if (selectedSkill >= SkillItems.Length)
				selectedSkill = 0;
			highlightSelected(true);
		}

		if (pad.DPadUp.WasPressed)
		{
			highlightSelected(false);
			selectedSkill--;
			if (selectedSkill < 0)
				selectedSkill = SkillItems.Length - 1;
			highlightSelected(true);
		}

		if (pad.Action2.WasPressed)
		{
			PanelUI<UIMenu_Gamepad>.UI.Focus();
			StartCoroutine(Disable(true));
		}

		if (pad.Action1.WasPressed)
		{
			// A locked tile ignores Action1; switching the toggle raises its OnToggle, which equips.
			UIItem_Skill item = SkillItems[selectedSkill];
			if (item.SelfUI.enabled)
			{
				item.SelfUI.IsOn = !item.SelfUI.IsOn;
			}
		}
	}

	/// <summary>
	/// On a pad the selected tile shows its hover sprite.
	/// </summary>
	private void highlightSelected(bool selected)
	{
		if (Orientation != DataGame.OrientationType.Gamepad || SkillItems.Length == 0)
			return;
		if (SkillItems[selectedSkill].HoverSprite != null)
			SkillItems[selectedSkill].HoverSprite.SetActiveRecursively(selected);
	}
}
