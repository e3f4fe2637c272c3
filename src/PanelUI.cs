using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the menu panels. The component's own object always stays active, so Update keeps
/// running; showing and hiding switch the object's direct children, its content. Children left
/// inactive in the scene are tagged to hide: showing the panel does not bring them up, the panel
/// code does. Objects the panel code turns on and off should sit below a content child, because
/// each content child is set active again when the panel shows.
/// </summary>
public class PanelUI<T> : MonoBehaviour where T : PanelUI<T>
{
	static T ui;

	/// <summary>
	/// Seconds an animated Enable or Disable takes before it finishes.
	/// </summary>
	public float TransitionTime = 0.25f;

	/// <summary>
	/// Direct children that were inactive when the panel was first set up; null until then.
	/// </summary>
	List<GameObject> taggedToHide;

	bool isShowing = false;
	bool isEnabled = false;
	bool firstLoad = true;

	/// <summary>
	/// The scene's instance, looked up again when it is missing or was destroyed with its scene.
	/// </summary>
	public static T UI
	{
		get
		{
			if (ui == null)
			{
				Object[] found = FindObjectsOfType(typeof(T));
				if (found != null && found.Length > 0)
				{
					ui = found[0] as T;
				}
			}
			return ui;
		}
	}

	/// <summary>
	/// True when the panel exists in the scene.
	/// </summary>
	public static bool Ready
	{
		get { return UI != null; }
	}

	/// <summary>
	/// True from the moment the content is shown until Disable hides it.
	/// </summary>
	public static bool IsShowing
	{
		get
		{
			PanelUI<T> panel = UI;
			return panel != null && panel.isShowing;
		}
	}

	/// <summary>
	/// True once Enable has finished, until Disable starts.
	/// </summary>
	public static bool Enabled
	{
		get
		{
			PanelUI<T> panel = UI;
			return panel != null && panel.isEnabled;
		}
	}

	public static DataGame.OrientationType Orientation
	{
		get { return DataGame.Orientation; }
	}

	/// <summary>
	/// True until the first Enable of this panel has finished, PostEnabledUI included.
	/// </summary>
	public bool isLoadingForFirstTime
	{
		get { return firstLoad; }
	}

	public InControl.UnityInputDevice pad
	{
		get
		{
			DataConfigureControls controls = PanelData<DataConfigureControls>.i;
			if (controls != null)
				return controls.pad;
			return InControl.InputManager.ActiveDevice as InControl.UnityInputDevice;
		}
	}

	/// <summary>
	/// Takes the focus, shows the content, runs PreEnabledUI (so what it hides stays hidden),
	/// waits the transition when animated, then runs PostEnabledUI. The focus is asked for first,
	/// so a panel that PreEnabledUI opens (a dialog) ends up with it.
	/// </summary>
	public static IEnumerator Enable(bool animated = true)
	{
		PanelUI<T> panel = UI;
		if (panel == null)
		{
			Debug.Log("[" + typeof(T).Name + "] Not in the scene, cannot enable");
			yield break;
		}

		panel.setupPanel();
		panel.Focus();
		panel.showContent();
		panel.isShowing = true;
		panel.PreEnabledUI();

		if (animated)
			yield return new WaitForSeconds(panel.TransitionTime);

		// A Disable that came during the transition wins.
		if (!panel.isShowing)
			yield break;

		panel.isEnabled = true;
		panel.PostEnabledUI();
		panel.firstLoad = false;
		panel.Log("Enabled");
	}

	/// <summary>
	/// Runs PreDisableUI and hides the content at once; an animated Disable then waits the
	/// transition before it finishes. The focus is left where it is.
	/// </summary>
	public static IEnumerator Disable(bool animated = true)
	{
		PanelUI<T> panel = UI;
		if (panel == null)
		{
			Debug.Log("[" + typeof(T).Name + "] Not in the scene, cannot disable");
			yield break;
		}

		panel.setupPanel();
		panel.PreDisableUI();
		panel.isEnabled = false;
		panel.isShowing = false;
		panel.hideContent();

		if (animated)
			yield return new WaitForSeconds(panel.TransitionTime);

		panel.Log("Disabled");
	}

	/// <summary>
	/// A panel nobody has opened yet starts hidden.
	/// </summary>
	public virtual void Start()
	{
		if (taggedToHide == null)
		{
			setupPanel();
			hideContent();
		}
	}

	/// <summary>
	/// Only the focused, enabled panel reads the pad, and only when a pad is in use: the panels
	/// set up their selection in PostEnabledUI, so the pad waits for the end of Enable.
	/// </summary>
	public virtual void Update()
	{
		if (PanelFocus.Current == this && isEnabled && Orientation == DataGame.OrientationType.Gamepad && pad != null)
		{
			processPadControls();
		}
	}

	/// <summary>
	/// Makes this panel the one whose processPadControls runs, from the next frame on.
	/// </summary>
	public void Focus()
	{
		Log("Focus requested");
		PanelFocus.Pending = this;
		StartCoroutine(applyFocus());
	}

	IEnumerator applyFocus()
	{
		yield return new WaitForEndOfFrame();
		// The last panel that asked wins, whichever coroutine gets here first.
		if (PanelFocus.Pending != null)
		{
			PanelFocus.Current = PanelFocus.Pending;
			PanelFocus.Pending = null;
		}
	}

	public virtual void PreEnabledUI()
	{
	}

	public virtual void PostEnabledUI()
	{
	}

	public virtual void PreDisableUI()
	{
	}

	public virtual void processPadControls()
	{
	}

	/// <summary>
	/// Forgets the children tagged to hide, so the next show brings up every content child
	/// (used after the panel rebuilt its content).
	/// </summary>
	public void cleanTaggedToHideCache()
	{
		if (taggedToHide != null)
			taggedToHide.Clear();
	}

	public void Log(string message)
	{
		Debug.Log("[" + typeof(T).Name + "] " + message);
	}

	public void Log(object context, string message)
	{
		Debug.Log("[" + typeof(T).Name + "] " + context + ": " + message);
	}

	void setupPanel()
	{
		if (taggedToHide != null)
			return;

		taggedToHide = new List<GameObject>();
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
				taggedToHide.Add(child.gameObject);
		}
	}

	void showContent()
	{
		foreach (Transform child in transform)
		{
			if (!taggedToHide.Contains(child.gameObject))
				child.gameObject.SetActive(true);
		}
	}

	void hideContent()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}
}
