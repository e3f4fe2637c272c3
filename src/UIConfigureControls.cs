/*
 * Runs the controller setup panel. When enabled, it checks whether the active device's name marks
 * it as an unknown device. A known device, or an unknown one that already has a profile stored
 * under its name, gets the device info and a prompt that returns to the menu on Action1. An
 * unknown device with no stored profile goes through a chain of coroutines that ask for each
 * button, stick axis and d-pad direction in turn, bind each one on the pad and record it in a
 * CustomMappings. After a live test the player either saves the mappings under the device name,
 * which reruns PostEnabledUI so it now finds the profile, or discards them and starts over.
 * ConfigItems is read as a fixed index table: 0–6 buttons, 7–10 stick axes, 11–14 d-pad, 15 and 16
 * the stick markers, 17 the d-pad marker.
 */
using UnityEngine;
using System.Collections;
using InControl;
using System.Collections.Generic;

public class UIConfigureControls : PanelUI<UIConfigureControls>
{
    // Group items
    public tk2dTextMesh MessageLabel;
    public GameObject[] ConfigItems;
    public GameObject[] ActionItems;
    public GameObject SupportedControllerGroup;
    public GameObject UnsupportedControllerGroup;
    public GameObject ConfigureControllerGroup;
    public GameObject ContinueItem;
    public GameObject AcceptRepeatItem;
    public GameObject InvertSkipItem;
    public tk2dTextMesh PadInfoLabel;

    // Support positions
    private Vector3 leftStickStartPosition;
    /// <summary>
    /// Rest positions of the stick and d-pad markers; showActiveAnalogs places the stick markers as
    /// offsets from these every frame.
    /// </summary>
    private Vector3 rightStickStartPosition;
    private Vector3 dpadStartPosition;

    // Support joystick
    private int leftStickYIndex;
    private int rightStickYIndex;
    private int dPadUpIndex;
    private int dPadDownIndex;
    private int dPadLeftIndex;
    private int dPadRightIndex;

    // Support indexes
    List<int> usedButtons = new List<int>();
    /// <summary>
    /// Raw indexes already bound in the current pass; a button or stick axis found here is ignored
    /// when pressed again, so no two targets share one. D-pad capture does not consult these lists.
    /// </summary>
    List<int> usedAxis = new List<int>();
    List<int> usedDPad = new List<int>();

    // Mappings
    private CustomMappings myMappings;

    // Other stuff
    public float stickDisplacement = 1f;

    /// <summary>
    /// Start positions are read here, before any coroutine moves the markers, and every config and
    /// action item is hidden so that only the current step's item shows.
    /// </summary>
    public override void PreEnabledUI()
    {
        base.PreEnabledUI();
        getStartValues();
        disableConfigureItems();
        disableActionItems();
    }

    private void getStartValues()
    {
        leftStickStartPosition = ConfigItems[15].transform.localPosition;
        rightStickStartPosition = ConfigItems[16].transform.localPosition;
        dpadStartPosition = ConfigItems[17].transform.localPosition;
    }

    private void disableConfigureItems()
    {
        foreach (GameObject item in ConfigItems)
        {
            item.SetActive(false);
        }
    }

    private void disableActionItems()
    {
        foreach (GameObject item in ActionItems)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses the branch from device state. configurePadButtonsC also calls this again when it
    /// finishes, which is why disableAllGroups runs first: groups left from the previous pass would
    /// otherwise stay visible.
    /// </summary>
    public override void PostEnabledUI()
    {
        base.PostEnabledUI();
        disableAllGroups();

        if (!isSupportedDevice())
        {
            if (!hasSavedProfile())
            {
                configureUnsuportedDevice();
            }
            else
            {
                // The profile stored for this pad name is applied before the info is shown.
                PanelData<DataConfigureControls>.i.loadUnsupportedProfile();
                showUnsupportedDeviceActions();
            }
        }
        else
        {
            showSupportedDeviceActions();
        }
    }

    private void disableAllGroups()
    {
        SupportedControllerGroup.SetActive(false);
        UnsupportedControllerGroup.SetActive(false);
        ConfigureControllerGroup.SetActive(false);
        ContinueItem.SetActive(false);
    }

    private bool isSupportedDevice()
    {
        // Case-insensitive match: any device name containing "unknown device" counts as
        // unsupported.
        return !InputManager.ActiveDevice.Name.ToLower().Contains("unknown device");
    }

    private bool hasSavedProfile()
    {
        // Looks the profile up by pad.Name, the same key saveDeviceProfile writes under, so a save
        // followed by PostEnabledUI takes the saved-profile branch.
        return !(PanelData<DataSettings>.i.GetControllerProfile(pad.Name) == null);
    }

    private void showSupportedDeviceActions()
    {
        showSupportedControllerGroup();
        StartCoroutine(waitForContinue());
    }

    private void showSupportedControllerGroup()
    {
        SupportedControllerGroup.SetActive(true);
        // The localized PADINFO_NAME text receives the joystick id as {0} and the device name as
        // {1}.
        PadInfoLabel.text = string.Format(Localization.instance.Get("PADINFO_NAME"), pad.JoystickId, pad.Name);
    }

    private void showUnsupportedDeviceActions()
    {
        showUnsupportedControllerGroup();
        StartCoroutine(waitForContinue());
    }

    private void showUnsupportedControllerGroup()
    {
        UnsupportedControllerGroup.SetActive(true);
        PadInfoLabel.text = string.Format(Localization.instance.Get("PADINFO_NAME"), pad.JoystickId, pad.Name);
    }

    private void configureUnsuportedDevice()
    {
        showConfigureControllerGroup();
        configurePadButtons();
    }

    private void showConfigureControllerGroup()
    {
        ConfigureControllerGroup.SetActive(true);
        PadInfoLabel.text = string.Format(Localization.instance.Get("PADINFO_CONFIGURE"), pad.Name);
    }

    private void configurePadButtons()
    {
        Log(this, "Configuring pad buttons");
        // Each run starts from a fresh CustomMappings, so a discarded attempt leaves no mappings
        // behind when PostEnabledUI restarts the setup.
        myMappings = new CustomMappings();
        StartCoroutine(configurePadButtonsC());
    }

    IEnumerator configurePadButtonsC()
    {
        disableConfigureItems();
        bool canContinue = false;
        // A few frames pass before any input is read, giving the press that led here time to clear
        // before the first capture.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Button phase. The Action checks below read through the bindings just made, so the player
        // answers with the newly assigned buttons: Action1 and Action2 held together accept, and
        // Action3 and Action4 held together repeat the phase.
        while (!canContinue)
        {
            yield return StartCoroutine(configureButtons());
            MessageLabel.text = Localization.instance.Get("CHECKBUTTONCONFIGURATION");
            AcceptRepeatItem.SetActive(true);
            while (true)
            {
                showActiveButtons();
                if (pad.Action1.IsPressed && pad.Action2.IsPressed)
                {
                    canContinue = true;
                    break;
                }
                if (pad.Action3.IsPressed && pad.Action4.IsPressed)
                {
                    // Both are cleared so the repeat can pick any button again and no stale button
                    // mappings stay recorded.
                    usedButtons.Clear();
                    myMappings.ButtonMappings.Clear();
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            AcceptRepeatItem.SetActive(false);
            disableConfigureItems();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }
        canContinue = false;
        bool hasToSave = false;
        // Analog phase. Either button pair ends this loop; hasToSave records which one was held,
        // with Action1+Action2 saving and Action3+Action4 discarding.
        while (!canContinue)
        {
            yield return StartCoroutine(configureAnalogs());
            MessageLabel.text = Localization.instance.Get("TESTGAMEPAD");
            // Applies the mappings, including any flips chosen in configureAnalogs, so the test
            // below reads the pad through them.
            PanelData<DataConfigureControls>.i.loadDeviceProfile(myMappings);
            AcceptRepeatItem.SetActive(true);
            ConfigItems[15].SetActive(true);
            ConfigItems[16].SetActive(true);
            while (true)
            {
                showActiveButtons();
                showActiveAnalogs();
                if (pad.Action1.IsPressed && pad.Action2.IsPressed)
                {
                    canContinue = true;
                    hasToSave = true;
                    break;
                }
                if (pad.Action3.IsPressed && pad.Action4.IsPressed)
                {
                    canContinue = true;
                    hasToSave = false;
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            ConfigItems[15].SetActive(false);
            ConfigItems[16].SetActive(false);
        }
        AcceptRepeatItem.SetActive(false);

        if (hasToSave)
        {
            // Once the profile is saved, PostEnabledUI finds it and shows the unsupported-device
            // info with the continue prompt.
            saveDeviceProfile();
            PanelData<DataConfigureControls>.i.loadUnsupportedProfile();
            disableAllGroups();
            PostEnabledUI();
        }
        else
        {
            usedButtons.Clear();
            usedAxis.Clear();
            usedDPad.Clear();
            PanelData<DataConfigureControls>.i.RestoreOriginalPadConfiguration();
            // Waits until all four face buttons are released, so the combination still being held
            // does not carry into the restarted setup.
            while (pad.Action1.IsPressed || pad.Action2.IsPressed || pad.Action3.IsPressed || pad.Action4.IsPressed)
            {
                yield return new WaitForEndOfFrame();
            }
            PostEnabledUI();
        }
    }

    /// <summary>
    /// Captures buttons in a fixed order, each step finishing before the next starts. Start, item
    /// 4, is asked for last, after both bumpers.
    /// </summary>
    IEnumerator configureButtons()
    {
        usedButtons.Clear();
        usedButtons.TrimExcess();
        yield return (StartCoroutine(configureButtonItem(0, InputControlType.Action1)));
        yield return (StartCoroutine(configureButtonItem(1, InputControlType.Action2)));
        yield return (StartCoroutine(configureButtonItem(2, InputControlType.Action3)));
        yield return (StartCoroutine(configureButtonItem(3, InputControlType.Action4)));
        yield return (StartCoroutine(configureButtonItem(5, InputControlType.LeftBumper)));
        yield return (StartCoroutine(configureButtonItem(6, InputControlType.RightBumper)));
        yield return (StartCoroutine(configureButtonItem(4, InputControlType.Start)));
    }

    /// <summary>
    /// Mirrors each bound button's held state onto its marker, using the same index layout as
    /// configureButtons.
    /// </summary>
    private void showActiveButtons()
    {
        ConfigItems[0].SetActive(pad.Action1.IsPressed);
        ConfigItems[1].SetActive(pad.Action2.IsPressed);
        ConfigItems[2].SetActive(pad.Action3.IsPressed);
        ConfigItems[3].SetActive(pad.Action4.IsPressed);
        ConfigItems[4].SetActive(pad.GetControl(InputControlType.Start).IsPressed);
        ConfigItems[5].SetActive(pad.LeftBumper.IsPressed);
        ConfigItems[6].SetActive(pad.RightBumper.IsPressed);
    }

    /// <summary>
    /// Checks once per frame until a newly pressed button is found that is not already in
    /// usedButtons; getPadButton gives -1 when nothing was pressed. Example: with 2 and 5 already
    /// used, pressing 5 again is ignored and pressing 7 binds 7. The choice is bound on the pad
    /// immediately and also recorded with its handle in myMappings, which is what gets saved.
    /// </summary>
    IEnumerator configureButtonItem(int index, InputControlType target)
    {
        int buttonIndex = -1;
        // The prompt key follows the item index, so index 4 reads PADBUTTON_4.
        MessageLabel.text = string.Format(Localization.instance.Get("PADBUTTONCONFIGURATION"), Localization.instance.Get("PADBUTTON_" + index));
        ConfigItems[index].SetActive(true);
        while (buttonIndex == -1 || usedButtons.Contains(buttonIndex))
        {
            buttonIndex = getPadButton();
            yield return new WaitForEndOfFrame();
        }
        pad.SetButtonControl(buttonIndex, target, pad.Buttons[buttonIndex].Handle);
        myMappings.ButtonMappings.Add(new CustomButtonMapping
        {
            ButtonHandle = pad.Buttons[buttonIndex].Handle,
            ButtonIndex = buttonIndex,
            ButtonTarget = target
        });
        usedButtons.Add(buttonIndex);

        // The marker stays lit for three frames as feedback before it is hidden.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        ConfigItems[index].SetActive(false);
    }

    /// <summary>
    /// Captures the four stick axes, then the four d-pad directions. It then applies the mappings
    /// so the pad reads through them while the player decides on the three vertical flips.
    /// InvertSkipItem shows for the whole flip sequence.
    /// </summary>
    IEnumerator configureAnalogs()
    {
        usedAxis.Clear();
        usedAxis.TrimExcess();
        yield return (StartCoroutine(configureAnalogItem(7, InputControlType.LeftStickX)));
        yield return (StartCoroutine(configureAnalogItem(8, InputControlType.LeftStickY)));
        yield return (StartCoroutine(configureAnalogItem(9, InputControlType.RightStickX)));
        yield return (StartCoroutine(configureAnalogItem(10, InputControlType.RightStickY)));
        usedDPad.Clear();
        usedDPad.TrimExcess();
        yield return (StartCoroutine(configureDpadItem(11, InputControlType.DPadLeft)));
        yield return (StartCoroutine(configureDpadItem(12, InputControlType.DPadRight)));
        yield return (StartCoroutine(configureDpadItem(14, InputControlType.DPadDown)));
        yield return (StartCoroutine(configureDpadItem(13, InputControlType.DPadUp)));

        PanelData<DataConfigureControls>.i.loadDeviceProfile(myMappings);
        InvertSkipItem.SetActive(true);
        yield return StartCoroutine(flipLeftStickVertical());
        yield return StartCoroutine(flipRightStickVertical());
        yield return StartCoroutine(flipDPadVertical());

        InvertSkipItem.SetActive(false);
    }

    private void showActiveAnalogs()
    {
        // The stick vector is clamped to length 1 before scaling. A diagonal reading of (1, 1),
        // length about 1.41, therefore moves the marker by about (0.71, 0.71) times
        // stickDisplacement, keeping it within a circle around its rest position.
        ConfigItems[15].transform.localPosition = leftStickStartPosition + new Vector3(Vector3.ClampMagnitude(pad.LeftStickVector, 1f).x * stickDisplacement, Vector3.ClampMagnitude(pad.LeftStickVector, 1f).y * stickDisplacement, 0f);
        ConfigItems[16].transform.localPosition = rightStickStartPosition + new Vector3(Vector3.ClampMagnitude(pad.RightStickVector, 1f).x * stickDisplacement, Vector3.ClampMagnitude(pad.RightStickVector, 1f).y * stickDisplacement, 0f);

        ConfigItems[11].SetActive(pad.DPadLeft.IsPressed);
        ConfigItems[12].SetActive(pad.DPadRight.IsPressed);
        ConfigItems[13].SetActive(pad.DPadUp.IsPressed);
        ConfigItems[14].SetActive(pad.DPadDown.IsPressed);
    }

    /// <summary>
    /// Same capture loop as configureButtonItem, but over pad.Analogs and checked against usedAxis.
    /// </summary>
    IEnumerator configureAnalogItem(int index, InputControlType target)
    {
        int analogIndex = -1;
        MessageLabel.text = string.Format(Localization.instance.Get("PADANALOGCONFIGURATION"), Localization.instance.Get("PADAXIS_" + index));
        ConfigItems[index].SetActive(true);
        while (analogIndex == -1 || usedAxis.Contains(analogIndex))
        {
            analogIndex = getPadAxis();
            yield return new WaitForEndOfFrame();
        }
        pad.SetAnalogControl(analogIndex, target, "Analog " + analogIndex);
        // Both Y axes are bound inverted by default and every X axis is not; the flip steps let
        // the player change the Y choice afterwards. The recorded mapping copies the Invert value
        // just set and uses the complete range on both sides.
        if (target == InputControlType.LeftStickY)
        {
            leftStickYIndex = analogIndex;
            pad.Profile.AnalogMappings[analogIndex].Invert = true;
        }
        else
            if (target == InputControlType.RightStickY)
            {
                rightStickYIndex = analogIndex;
                pad.Profile.AnalogMappings[analogIndex].Invert = true;
            }
            else
            {
                pad.Profile.AnalogMappings[analogIndex].Invert = false;
            }
        myMappings.AnalogMappings.Add(new CustomAnalogMapping
        {
            AnalogHandle = "Analog " + analogIndex,
            AnalogIndex = analogIndex,
            AnalogTarget = target,
            Invert = pad.Profile.AnalogMappings[analogIndex].Invert,
            SourceRange = InputControlMapping.Range.Complete,
            TargetRange = InputControlMapping.Range.Complete
        });
        usedAxis.Add(analogIndex);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        ConfigItems[index].SetActive(false);
    }

    /// <summary>
    /// Unlike the sticks, this neither checks nor fills usedAxis, so one axis can serve two
    /// directions. The two are told apart by range: Down and Left are inverted with Negative
    /// ranges, while Up and Right are plain with Positive ranges. Example: axis 6 pressed for left
    /// and again for right yields one inverted Negative mapping and one plain Positive mapping,
    /// both on axis 6.
    /// </summary>
    IEnumerator configureDpadItem(int index, InputControlType target)
    {
        int analogIndex = -1;
        MessageLabel.text = string.Format(Localization.instance.Get("PADANALOGCONFIGURATION"), Localization.instance.Get("PADAXIS_" + index));
        ConfigItems[index].SetActive(true);
        while (analogIndex == -1)
        {
            analogIndex = getPadAxis();
            yield return new WaitForEndOfFrame();
        }
        pad.SetAnalogControl(analogIndex, target, "Analog " + analogIndex);
        if (target == InputControlType.DPadDown || target == InputControlType.DPadLeft)
        {
            pad.Profile.AnalogMappings[analogIndex].Invert = true;
        }
        else
        {
            pad.Profile.AnalogMappings[analogIndex].Invert = false;
        }
        switch (target)
        {
            case InputControlType.DPadUp:
                dPadUpIndex = analogIndex;
                break;
            case InputControlType.DPadDown:
                dPadDownIndex = analogIndex;
                break;
        }
        bool inverted = pad.Profile.AnalogMappings[analogIndex].Invert;
        myMappings.AnalogMappings.Add(new CustomAnalogMapping
        {
            AnalogHandle = "Analog " + analogIndex,
            AnalogIndex = analogIndex,
            AnalogTarget = target,
            Invert = inverted,
            SourceRange = inverted ? InputControlMapping.Range.Negative : InputControlMapping.Range.Positive,
            TargetRange = inverted ? InputControlMapping.Range.Negative : InputControlMapping.Range.Positive
        });

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        ConfigItems[index].SetActive(false);
    }

    /// <summary>
    /// Moves the left stick marker live until Action1 or Action2 is newly pressed. Action1 asks
    /// myMappings to invert the LeftStickY mapping; Action2 keeps it as is.
    /// </summary>
    IEnumerator flipLeftStickVertical()
    {
        MessageLabel.text = Localization.instance.Get("FLIPLEFTSTICKVERTICAL");
        ConfigItems[15].SetActive(true);
        while (true)
        {
            if (pad.Action1.WasPressed)
            {
                myMappings.InvertAnalog(InputControlType.LeftStickY);
                break;
            }
            if (pad.Action2.WasPressed)
            {
                break;
            }
            showActiveAnalogs();
            yield return new WaitForEndOfFrame();
        }
        ConfigItems[15].SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Same flow as flipLeftStickVertical, using the right stick marker and RightStickY.
    /// </summary>
    IEnumerator flipRightStickVertical()
    {
        MessageLabel.text = Localization.instance.Get("FLIPRIGHTSTICKVERTICAL");
        ConfigItems[16].SetActive(true);
        while (true)
        {
            if (pad.Action1.WasPressed)
            {
                myMappings.InvertAnalog(InputControlType.RightStickY);
                break;
            }
            if (pad.Action2.WasPressed)
            {
                break;
            }
            showActiveAnalogs();
            yield return new WaitForEndOfFrame();
        }
        ConfigItems[16].SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Action1 inverts both vertical d-pad directions together, so up and down change as a pair. No
    /// marker is switched on for this step.
    /// </summary>
    IEnumerator flipDPadVertical()
    {
        MessageLabel.text = Localization.instance.Get("FLIPDPADVERTICAL");

        while (true)
        {
            if (pad.Action1.WasPressed)
            {
                myMappings.InvertDPad(InputControlType.DPadDown);
                myMappings.InvertDPad(InputControlType.DPadUp);
                break;
            }
            if (pad.Action2.WasPressed)
            {
                break;
            }
            showActiveAnalogs();
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Returns the lowest button index newly pressed this frame, or -1 if there is none. When two
    /// buttons go down in the same frame, the lower index wins.
    /// </summary>
    private int getPadButton()
    {
        for (int i = 0; i < pad.Buttons.Length; i++)
        {
            if (pad.Buttons[i].WasPressed)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same scan as getPadButton, over the analog inputs.
    /// </summary>
    private int getPadAxis()
    {
        for (int i = 0; i < pad.Analogs.Length; i++)
        {
            if (pad.Analogs[i].WasPressed)
            {
                Debug.Log("Axis " + i);
                return i;
            }
        }
        return -1;
    }

    private void saveDeviceProfile()
    {
        PanelData<DataSettings>.i.SetControllerProfile(pad.Name, myMappings);
    }

    private IEnumerator showPadActions()
    {
        while (true)
        {
            showActiveButtons();
            showActiveAnalogs();
            if (pad.Action1.IsPressed && pad.Action2.IsPressed)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The short wait keeps a press from the previous screen from dismissing the panel at once;
    /// after that, only a new Action1 press returns to the menu.
    /// </summary>
    private IEnumerator waitForContinue()
    {
        ContinueItem.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        while (true)
        {
            if (pad.Action1.WasPressed)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        PanelData<DataConfigureControls>.i.DismissToMenu();
    }
}
