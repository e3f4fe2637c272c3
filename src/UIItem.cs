/*
 * Base behaviour for a toggleable menu entry. Awake records the resting scale, localizes the title
 * and subscribes checkStateChanged to the toggle. setStatus switches the entry between usable and
 * locked, and subclasses customize it through the virtual hooks.
 */
using UnityEngine;
using uSequencer;

public class UIItem : MonoBehaviour {

    public tk2dUIToggleControl SelfUI;
    public tk2dUIItem InnerUI;
    public tk2dTextMesh TitleLabel;
    public tk2dSprite BackgroundSprite;

    public GameObject HoverSprite;
    public GameObject CheckSprite;
    public tk2dSprite Lock;

    public string Title;

    public Color EnabledColor, DisabledColor;

    public bool Enabled = true;
    public float SelectedScaleSize = 1.03f;
    public float SelectedScaleTime = 0.1f;
    private Vector3 OriginalScale = Vector3.one;

    public virtual void CheckNewStatus()
    {
    }

    public virtual bool IsEnabled(bool Enabled)
    {
        // Usable only if both the caller's flag and the entry's own Enabled field are true.
        return Enabled && this.Enabled;
    }

    public virtual void setStatus(bool Enabled)
    {
        // Assigns the parameter, not the field, so from here on Enabled means the combined result.
        Enabled = IsEnabled(Enabled);

        HoverSprite.SetActiveRecursively(false);

        if(Enabled)
        {
			if (BackgroundSprite != null) {
				BackgroundSprite.color = EnabledColor;
			}
            SelfUI.uiItem.isHoverEnabled = true;
            CheckSprite.SetActiveRecursively(SelfUI.IsOn);
        }
        else
        {
            // Disabling also clears the toggle, so a locked entry does not stay checked.
            SelfUI.IsOn = false;
            SelfUI.uiItem.isHoverEnabled = false;

			if (BackgroundSprite != null) {
				BackgroundSprite.color = DisabledColor;
			}
            CheckSprite.SetActiveRecursively(false);
        }

        SelfUI.enabled = Enabled;

        InnerUI.collider.enabled = Enabled;
        InnerUI.enabled = Enabled;

        if(Lock != null)
            Lock.gameObject.SetActive(!Enabled);
            
        // Snaps to the checked or resting scale without animation, e.g. 1.03 times the original
        // scale when on.
        scaleInstant(SelfUI.IsOn);
    }

    public virtual void UpdateUI()
    {
    }

    /// <summary>
    /// Runs on each toggle: animates the scale, and plays the click only when canPlaySound agrees,
    /// which by default means only when turning on.
    /// </summary>
    public virtual void checkStateChanged(tk2dUIToggleButton button) {
    	scaleAnimated(button.IsOn);

        if (canPlaySound()) {
    	    playCheckedSound();
        }
    }

    protected virtual bool canPlaySound() {
        return SelfUI.IsOn;
    }

    protected void scaleAnimated(bool IsOn) {
        iTweenExtensions.ScaleTo(SelfUI.gameObject, IsOn ? OriginalScale * SelectedScaleSize : OriginalScale, SelectedScaleTime, 0, EaseType.easeOutSine);
    }

    protected void scaleInstant(bool IsOn) {
        SelfUI.gameObject.transform.localScale = IsOn ? OriginalScale * SelectedScaleSize : OriginalScale;
    }

    protected virtual void playCheckedSound() {
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.ButtonClicked);
    }

    public virtual void Awake() {
        OriginalScale = transform.localScale;
        if (Title != string.Empty)
            TitleLabel.text = Localization.instance.Get(Title);

        SelfUI.OnToggle += checkStateChanged;
    }
}
