/*
 * Credits panel whose only pad input is Action2, which closes it and gives focus back to the
 * gamepad menu.
 */
using UnityEngine;
using InControl;

public class UICredits : PanelUI<UICredits>
{
    public override void processPadControls()
    {
        if (pad.Action2.WasPressed)
        {
            StartCoroutine(PanelUI<UICredits>.Disable(true));
            PanelUI<UIMenu_Gamepad>.UI.Focus();
        }
    }
}
