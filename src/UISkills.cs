using UnityEngine;

/// <summary>
/// Skill screen: one UIItem_Skill tile a skill, shown one class group at a time (Laser,
/// MultiShoot, Shield, Misc). The group shown is the hangar's current skill class and is kept in
/// LastSelectedSkillGroup; its tiles slide in when it is shown, and every tile is checked again
/// after each equip change.
/// </summary>
public class UISkills : PanelUI<UISkills>
{
	public UIItem_Skill[] SkillItems = new UIItem_Skill[0];
	/// <summary>
	/// Touch tabs, one a group: index 0 is the Laser class, 3 the Misc class.
	/// </summary>
	public tk2dUIToggleControl[] GroupToggles = new tk2dUIToggleControl[0];

	private const int GROUP_COUNT = 4;
	private int selectedSkill = 0;
	private bool IsFirstRun = true;

	public override void PreEnabledUI()
	{
		if (IsFirstRun)
		{
			Log("First run, linking group toggles");
			for (int i = 0; i < GroupToggles.Length; i++)
			{
				int group = i;
				GroupToggles[i].OnToggle += button => groupToggled(group, button);
			}
			IsFirstRun = false;
		}
		Log("Setting up skill tiles");
		for (int i = 0; i < SkillItems.Length; i++)
		{
			SkillItems[i].Setup();
		}
		showGroup(PanelData<DataHangar>.i.LastSelectedSkillGroup);
		// Showing a group clears the NEW marks of its tiles, so the menus check for new skills
		// afterwards.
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

	/// <summary>
	/// Makes the group's class the current one, shows only its tiles and slides them in; the pad
	/// selection goes to the group's first tile.
	/// </summary>
	private void showGroup(int group)
	{
		highlightSelected(false);
		PanelData<DataHangar>.i.LastSelectedSkillGroup = group;
		PanelData<DataHangar>.i.currentSkillClass = (SkillData.SkillClass)(group + 1);
		Log("Showing skill group " + PanelData<DataHangar>.i.currentSkillClass);

		for (int i = 0; i < GroupToggles.Length; i++)
		{
			GroupToggles[i].IsOn = (i == group);
		}

		selectedSkill = -1;
		for (int i = 0; i < SkillItems.Length; i++)
		{
			bool inGroup = isInGroup(i);
			SkillItems[i].gameObject.SetActive(inGroup);
			if (inGroup && selectedSkill < 0)
				selectedSkill = i;
		}
		if (selectedSkill < 0)
			selectedSkill = 0;

		updateSkillUI();
		for (int i = 0; i < SkillItems.Length; i++)
		{
			if (isInGroup(i))
				SkillItems[i].enterSkillItem();
		}
	}

	/// <summary>
	/// A tab switched on shows its group; the shown group's tab can't be switched off.
	/// </summary>
	private void groupToggled(int group, tk2dUIToggleButton button)
	{
		if (button.IsOn && group != PanelData<DataHangar>.i.LastSelectedSkillGroup)
			showGroup(group);
		else if (!button.IsOn && group == PanelData<DataHangar>.i.LastSelectedSkillGroup)
			button.IsOn = true;
	}

	private bool isInGroup(int index)
	{
		return PanelData<DataHangar>.i.Skills[(int) SkillItems[index].SkillType].Class == PanelData<DataHangar>.i.currentSkillClass;
	}

	public override void processPadControls()
	{
		if (SkillItems.Length == 0)
			return;

		if (pad.LeftBumper.WasPressed || pad.DPadLeft.WasPressed)
		{
			showGroup((PanelData<DataHangar>.i.LastSelectedSkillGroup + GROUP_COUNT - 1) % GROUP_COUNT);
		}

		if (pad.RightBumper.WasPressed || pad.DPadRight.WasPressed)
		{
			showGroup((PanelData<DataHangar>.i.LastSelectedSkillGroup + 1) % GROUP_COUNT);
		}

		// Up and down move over the shown group's tiles and wrap around.
		if (pad.DPadDown.WasPressed)
		{
			moveSelection(1);
		}

		if (pad.DPadUp.WasPressed)
		{
			moveSelection(-1);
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

	private void moveSelection(int step)
	{
		highlightSelected(false);
		int next = selectedSkill;
		do
		{
			next = (next + step + SkillItems.Length) % SkillItems.Length;
		}
		while (!isInGroup(next) && next != selectedSkill);
		selectedSkill = next;
		highlightSelected(true);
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
