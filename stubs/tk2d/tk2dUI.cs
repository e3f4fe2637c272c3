// Stand-in for 2D Toolkit (tk2d) UI: items, toggles, scrollbars, drop-downs, progress bars. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clickable UI item. The host's tap calls SimulateClick, which raises OnClick.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;
	public bool isHoverEnabled = true;

	/// <summary>
	/// Host hook: a tap on this item. Raises OnClick only when the item's object is active in the
	/// hierarchy, this component is enabled and its collider, if it has one, is enabled.
	/// Returns whether the click was delivered.
	/// </summary>
	public bool SimulateClick()
	{
		if (!gameObject.activeInHierarchy || !enabled)
			return false;
		Collider itemCollider = GetComponent<Collider>();
		if (itemCollider != null && !itemCollider.enabled)
			return false;
		if (OnClick != null)
			OnClick();
		return true;
	}
}

/// <summary>
/// Base of the controls driven by a tk2dUIItem.
/// </summary>
public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

/// <summary>
/// A button that flips IsOn on each click of its uiItem and raises OnToggle when IsOn changes;
/// onStateGO is shown while on. A disabled toggle ignores clicks.
/// </summary>
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	public GameObject onStateGO;
	public event Action<tk2dUIToggleButton> OnToggle;

	bool isOn;
	// Delegates are not copied by Instantiate, so a copy subscribes its own item again.
	tk2dUIItem clickSource;
	Action clickHandler;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value)
				return;
			isOn = value;
			ShowState();
			if (OnToggle != null)
				OnToggle(this);
		}
	}

	void Awake()
	{
		Subscribe();
		ShowState();
	}

	// A uiItem set after Awake is picked up before the first Update.
	void Start()
	{
		Subscribe();
	}

	void Subscribe()
	{
		if (clickHandler != null && clickSource == uiItem)
			return;
		if (clickHandler != null && clickSource != null)
			clickSource.OnClick -= clickHandler;
		clickSource = uiItem;
		clickHandler = null;
		if (uiItem == null)
			return;
		clickHandler = Clicked;
		uiItem.OnClick += clickHandler;
	}

	void Clicked()
	{
		if (enabled)
			IsOn = !IsOn;
	}

	void ShowState()
	{
		if (onStateGO != null)
			onStateGO.SetActive(isOn);
	}
}

/// <summary>
/// A toggle button with a label.
/// </summary>
public class tk2dUIToggleControl : tk2dUIToggleButton
{
}

/// <summary>
/// A slider whose Value runs from 0 to 1; setting a new value raises OnScroll.
/// </summary>
public class tk2dUIScrollbar : MonoBehaviour
{
	public event Action<tk2dUIScrollbar> OnScroll;

	float value;

	public float Value
	{
		get { return value; }
		set
		{
			float clamped = Mathf.Clamp01(value);
			if (clamped == this.value)
				return;
			this.value = clamped;
			if (OnScroll != null)
				OnScroll(this);
		}
	}
}

/// <summary>
/// A drop-down list of strings. Setting a new Index shows that item and raises
/// OnSelectedItemChange.
/// </summary>
public class tk2dUIDropDownMenu : MonoBehaviour
{
	public tk2dTextMesh selectedTextMesh;
	public event Action OnSelectedItemChange;

	List<string> itemList = new List<string>();
	int index;

	public List<string> ItemList
	{
		get { return itemList; }
	}

	public int Index
	{
		get { return index; }
		set
		{
			if (index == value)
				return;
			index = value;
			SetSelectedItem();
			if (OnSelectedItemChange != null)
				OnSelectedItemChange();
		}
	}

	/// <summary>
	/// Shows the item at Index in selectedTextMesh (empty when Index is outside the list).
	/// </summary>
	public void SetSelectedItem()
	{
		if (selectedTextMesh == null)
			return;
		selectedTextMesh.text = index >= 0 && index < itemList.Count ? itemList[index] : string.Empty;
		selectedTextMesh.Commit();
	}

	/// <summary>
	/// Rebuilds the list after ItemList changed: the selected item is shown again.
	/// </summary>
	public void UpdateList()
	{
		SetSelectedItem();
	}
}

/// <summary>
/// A bar filled from 0 to 1 (Value is clamped); clippedSpriteBar is the sprite of the filled part.
/// </summary>
public class tk2dUIProgressBar : MonoBehaviour
{
	public tk2dClippedSprite clippedSpriteBar;

	float value;

	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// A scrolling area; MeasureContentLength gives the vertical span of its child items.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;

	public float MeasureContentLength()
	{
		bool any = false;
		float top = 0f, bottom = 0f;
		foreach (Transform child in transform)
		{
			float y = child.localPosition.y;
			if (!any || y > top)
				top = y;
			if (!any || y < bottom)
				bottom = y;
			any = true;
		}
		return top - bottom;
	}
}
