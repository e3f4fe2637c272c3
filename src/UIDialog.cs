/*
 * Two-option question panel. SetQuestion fills the texts, resets both toggles and plays the
 * question sound. The answer reaches DataDialog either from the pad, where Action1 is the first
 * option and Action2 the second, or, outside gamepad mode, from the two toggle buttons.
 */
using UnityEngine;

public class UIDialog : PanelUI<UIDialog>
{
    public tk2dTextMesh Title;
    public tk2dTextMesh Message;
    public tk2dTextMesh FirstOption;
    public tk2dTextMesh SecondOption;
    public tk2dUIToggleControl FirstOptionButton;
    public tk2dUIToggleControl SecondOptionButton;

    public override void PostEnabledUI()
    {
        // Handlers are attached only on the first load, because attaching them on every enable
        // would stack them and report one choice several times. They act only when a toggle turns
        // on, so the reset in SetDefaults never counts as a choice.
        if (Orientation != DataGame.OrientationType.Gamepad && isLoadingForFirstTime)
        {
            FirstOptionButton.OnToggle += (btn) => { if (btn.IsOn) { PanelData<DataDialog>.i.FirstButtonSelected(); } };
            SecondOptionButton.OnToggle += (btn) => { if (btn.IsOn) { PanelData<DataDialog>.i.SecondButtonSelected(); } };
        }
    }

    public void SetDefaults()
    {
        Log("Reseting dialog UI");
        if (FirstOptionButton != null)
        {
            FirstOptionButton.IsOn = false;
        }
        if (SecondOptionButton)
        {
            SecondOptionButton.IsOn = false;
        }
    }

    public void SetQuestion(string title, string message, string firstOption, string secondOption)
    {
        SetDefaults();
        Log("Making question: " + title);
        Title.text = title;
        Message.text = message;
        FirstOption.text = firstOption;
        SecondOption.text = secondOption;
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.DialogQuestion);
    }

    public override void processPadControls()
    {
        if (pad.Action1.WasPressed)
        {
            PanelData<DataDialog>.i.FirstButtonSelected();
        }
        if (pad.Action2.WasPressed)
        {
            PanelData<DataDialog>.i.SecondButtonSelected();
        }
    }
}
