/*
 * Loading panel that survives scene loads and resets its bar to zero before each showing.
 * SetProgress maps its input onto half the bar, so a value of 1 sets it to 0.5.
 */
using UnityEngine;

public class UILoadingProgress : PanelUI<UILoadingProgress>
{
    public tk2dUIProgressBar Progress;

    public override void PreEnabledUI()
    {
        ResetUI();
    }

    public void SetProgress(float Value)
    {
        Log("Progress updated: " + Value * 0.5f);
        Progress.Value = Value * 0.5f;
    }

    public void ResetUI()
    {
        Log("UI reset");
        SetProgress(0f);
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

}
