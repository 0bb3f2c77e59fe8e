// Stand-in for the GUI package's scroll list (UIScrollList): items made from prefabs as children of the
// list; picking one makes it the selected item and calls methodToInvokeOnSelect on scriptWithMethodToInvoke.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvokeOnSelect = "";
	private List<UIListItem> m_Items = new List<UIListItem>();
	private UIListItem m_SelectedItem;

	public int Count
	{
		get { return m_Items.Count; }
	}

	public UIListItem SelectedItem
	{
		get { return m_SelectedItem; }
	}

	/// <summary>Adds a copy of the prefab as the last item; it is active as the list is.</summary>
	public UIListItem CreateItem(GameObject prefab)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		go.SetActiveRecursively(gameObject.active);
		UIListItem item = go.GetComponent<UIListItem>();
		m_Items.Add(item);
		return item;
	}

	public UIListItem GetItem(int index)
	{
		return m_Items[index];
	}

	public void SetSelectedItem(int index)
	{
		m_SelectedItem = m_Items[index];
	}

	/// <summary>Nothing is drawn here, so scrolling changes nothing.</summary>
	public void ScrollToItem(int index, float scrollTime)
	{
	}

	/// <summary>Nothing is drawn here, so scrolling changes nothing.</summary>
	public void ScrollListTo(float position)
	{
	}

	/// <summary>Empties the list; the item objects are destroyed if asked.</summary>
	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (UIListItem item in m_Items)
				Destroy(item.gameObject);
		m_Items.Clear();
		m_SelectedItem = null;
	}

	/// <summary>Simulates the player picking an item (host and tests); a DISABLED item takes no pick.</summary>
	public void PickItem(int index)
	{
		UIListItem item = m_Items[index];
		if (item.controlState == UIButton.CONTROL_STATE.DISABLED)
			return;
		m_SelectedItem = item;
		AutoSpriteControlBase.CallScriptMethod(scriptWithMethodToInvoke, methodToInvokeOnSelect);
	}
}
