using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The title, the touch and gamepad menus, the dialog and the credits.
/// </summary>
public static partial class Scenes
{
	static void BuildMenus()
	{
		Add<UITitle>();
		UIMenu_Top top = Add<UIMenu_Top>();
		UIMenu_Bottom bottom = Add<UIMenu_Bottom>();
		top.CampaignToggle = Add<tk2dUIToggleControl>("CampaignToggle", top.transform);
		top.ExtraStagesToggle = Add<tk2dUIToggleControl>("ExtraStagesToggle", top.transform);
		bottom.HangarToggle = Add<tk2dUIToggleControl>("HangarToggle", bottom.transform);
		bottom.SkillsToggle = Add<tk2dUIToggleControl>("SkillsToggle", bottom.transform);
		bottom.OptionsToggle = Add<tk2dUIToggleControl>("OptionsToggle", bottom.transform);
		bottom.CreditsToggle = Add<tk2dUIToggleControl>("CreditsToggle", bottom.transform);
		ToggleGroup(top.CampaignToggle, top.ExtraStagesToggle, bottom.HangarToggle, bottom.SkillsToggle, bottom.OptionsToggle, bottom.CreditsToggle);
		UIMenu_Gamepad gamepadMenu = Add<UIMenu_Gamepad>();
		Children<GameObject>(gamepadMenu, "Buttons", 6);
		Children<GameObject>(gamepadMenu, "ButtonColors", 6, typeof(tk2dSlicedSprite));
		foreach (GameObject selector in Children<GameObject>(gamepadMenu, "ButtonSelectors", 6))
			selector.SetActive(false);
		Add<UIDialog>();
		Add<UICredits>();
	}

	/// <summary>
	/// Toggles that form one group, as in the scene: one that goes on turns the others off (the six
	/// panel toggles of the touch menus: the panel open before closes; the Exit toggle is not in it).
	/// </summary>
	static void ToggleGroup(params tk2dUIToggleButton[] toggles)
	{
		foreach (tk2dUIToggleButton toggle in toggles)
		{
			toggle.OnToggle += changed =>
			{
				if (!changed.IsOn)
					return;
				foreach (tk2dUIToggleButton other in toggles)
					if (other != changed)
						other.IsOn = false;
			};
		}
	}
}

/// <summary>
/// Runs a link of the scene at Start, after every Awake: a toggle group linked then acts after the
/// toggles' own handlers, which their Awake subscribed.
/// </summary>
public class LinkAtStart : MonoBehaviour
{
	Action link;

	public static void Add(Component holder, Action link)
	{
		holder.gameObject.AddComponent<LinkAtStart>().link = link;
	}

	void Start()
	{
		link();
	}
}
