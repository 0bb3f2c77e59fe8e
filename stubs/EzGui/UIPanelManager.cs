// Stand-in for the GUI package's panel manager (UIPanelManager): brings in one of the panels under it
// and tracks it as the current panel; the previous one is dismissed.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	/// <summary>Transition index on a panel.</summary>
	public enum SHOW_MODE
	{
		BringInForward,
		BringInBack,
		DismissForward,
		DismissBack
	}

	private UIPanelBase m_CurrentPanel;

	public UIPanelBase CurrentPanel
	{
		get { return m_CurrentPanel; }
	}

	/// <summary>Brings in the panel of that name among the objects under this manager.</summary>
	public void BringIn(string panelName)
	{
		BringIn(FindPanel(transform, panelName));
	}

	public void BringIn(UIPanelBase panel)
	{
		if (m_CurrentPanel != null && m_CurrentPanel != panel)
			m_CurrentPanel.StartTransition(SHOW_MODE.DismissForward);
		m_CurrentPanel = panel;
		panel.StartTransition(SHOW_MODE.BringInForward);
	}

	/// <summary>Dismisses the current panel; then there is none.</summary>
	public void Dismiss()
	{
		if (m_CurrentPanel != null)
			m_CurrentPanel.StartTransition(SHOW_MODE.DismissForward);
		m_CurrentPanel = null;
	}

	private static UIPanelBase FindPanel(Transform parent, string panelName)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			UIPanelBase panel = child.gameObject.GetComponent<UIPanelBase>();
			if (panel != null && child.name == panelName)
				return panel;
			panel = FindPanel(child, panelName);
			if (panel != null)
				return panel;
		}
		return null;
	}
}
