// Stand-in for Swarm (object pool library): pooled items and their manager. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled object. It starts READY; the manager makes it ACTIVE, Kill makes it DEAD, which
/// deactivates it and hands it back to its manager for reuse. Every change of State calls
/// OnStateChange after the change (setting the state it already has does nothing).
/// </summary>
public class SwarmItem : MonoBehaviour
{
	public enum STATE
	{
		READY,
		ACTIVE,
		DEAD,
		FADED
	}

	STATE state = STATE.READY;
	internal SwarmItemManager manager;
	internal int prefabIndex;

	public STATE State
	{
		get { return state; }
		set
		{
			if (state == value)
				return;
			state = value;
			OnStateChange();
			if (state == STATE.DEAD && this != null)
			{
				gameObject.SetActive(false);
				if (manager != null)
					manager.ItemDied(this);
			}
		}
	}

	public Vector3 Position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}

	/// <summary>
	/// Called by the manager's FrameUpdate while the item is ACTIVE.
	/// </summary>
	public virtual void FrameUpdate()
	{
	}

	public virtual void Kill()
	{
		State = STATE.DEAD;
	}

	protected virtual void OnStateChange()
	{
	}
}

/// <summary>
/// Pools of items, one for each entry of itemPrefabs. ActivateItem reuses a dead item of that
/// entry or instantiates its prefab (which holds a SwarmItem component) under the manager.
/// </summary>
public class SwarmItemManager : MonoBehaviour
{
	[Serializable]
	public class PrefabItem
	{
		public GameObject prefab;
	}

	public PrefabItem[] itemPrefabs = new PrefabItem[0];

	List<SwarmItem>[] freeItems;
	List<SwarmItem> activeItems;

	public void Initialize()
	{
		if (freeItems != null && freeItems.Length == itemPrefabs.Length)
			return;
		freeItems = new List<SwarmItem>[itemPrefabs.Length];
		for (int i = 0; i < freeItems.Length; i++)
			freeItems[i] = new List<SwarmItem>();
		if (activeItems == null)
			activeItems = new List<SwarmItem>();
	}

	/// <summary>
	/// Calls FrameUpdate on every item that is ACTIVE.
	/// </summary>
	public void FrameUpdate()
	{
		Initialize();
		foreach (SwarmItem item in activeItems.ToArray())
			if (item != null && item.State == SwarmItem.STATE.ACTIVE)
				item.FrameUpdate();
	}

	/// <summary>
	/// An item of entry itemPrefabIndex, active and in state ACTIVE.
	/// </summary>
	public SwarmItem ActivateItem(int itemPrefabIndex)
	{
		Initialize();
		List<SwarmItem> free = freeItems[itemPrefabIndex];
		SwarmItem item = null;
		while (item == null && free.Count > 0)
		{
			item = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		if (item == null)
		{
			GameObject copy = (GameObject)Instantiate(itemPrefabs[itemPrefabIndex].prefab);
			copy.transform.parent = transform;
			item = copy.GetComponent<SwarmItem>();
			item.manager = this;
			item.prefabIndex = itemPrefabIndex;
		}
		activeItems.Add(item);
		item.gameObject.SetActive(true);
		item.State = SwarmItem.STATE.ACTIVE;
		return item;
	}

	internal void ItemDied(SwarmItem item)
	{
		Initialize();
		activeItems.Remove(item);
		if (!freeItems[item.prefabIndex].Contains(item))
			freeItems[item.prefabIndex].Add(item);
	}
}
