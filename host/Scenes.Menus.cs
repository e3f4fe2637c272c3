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
		Add<UIMenu_Top>();
		Add<UIMenu_Bottom>();
		UIMenu_Gamepad gamepadMenu = Add<UIMenu_Gamepad>();
		Children<GameObject>(gamepadMenu, "Buttons", 6);
		Children<GameObject>(gamepadMenu, "ButtonColors", 6, typeof(tk2dSlicedSprite));
		Children<GameObject>(gamepadMenu, "ButtonSelectors", 6);
		Add<UIDialog>();
		Add<UICredits>();
	}
}
