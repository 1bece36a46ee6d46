// Stand-in for the EZ GUI library: scroll lists and the panel manager.
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject
{
	object Data { get; set; }
	GameObject gameObject { get; }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public object Data { get; set; }
	public int Index { get; set; }
}

public class UIScrollList : MonoBehaviour
{
	readonly List<UIListItemContainer> items = new List<UIListItemContainer>();

	public int Count { get { return items.Count; } }

	/// <summary>Appends a row that is already made; it becomes a child of the list.</summary>
	public void AddItem(GameObject item)
	{
		UIListItemContainer row = item.GetComponent<UIListItemContainer>();
		row.Index = items.Count;
		items.Add(row);
		if (item.transform.parent != transform) item.transform.parent = transform;
	}

	/// <summary>Appends a copy of the prefab.</summary>
	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject item = GameObject.Instantiate(prefab);
		AddItem(item);
		return item.GetComponent<UIListItemContainer>();
	}

	public IUIListObject GetItem(int index) { return items[index]; }

	/// <summary>An index out of range does nothing; later rows are renumbered.</summary>
	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= items.Count) return;
		UIListItemContainer row = items[index];
		items.RemoveAt(index);
		for (int i = index; i < items.Count; i++) items[i].Index = i;
		if (destroy) Player.Destroy(row.gameObject);
	}

	public void ClearList(bool destroy)
	{
		while (items.Count > 0) RemoveItem(items.Count - 1, destroy);
	}
}

public class UIPanelBase : MonoBehaviour { }

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Forwards, Backwards, Auto }

	public UIPanelBase[] panels;

	/// <summary>Hides the panel shown and shows this one, with all that is on it.</summary>
	public void BringIn(UIPanelBase panel, MENU_DIRECTION direction)
	{
		foreach (UIPanelBase other in panels)
			if (other != panel && other.gameObject.active) other.gameObject.SetActiveRecursively(false);
		panel.gameObject.SetActiveRecursively(true);
	}
}
