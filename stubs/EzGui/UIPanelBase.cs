// Stand-in for the GUI package's panel base (UIPanelBase): four transitions indexed by
// UIPanelManager.SHOW_MODE; a bring-in activates the panel object at its start, a dismiss deactivates
// it at its end. The children keep the active state that the scripts gave them.
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
	private EZTransition[] m_Transitions;
	private bool m_IsShowing;

	/// <summary>True from the start of a bring-in until a dismiss starts.</summary>
	public bool IsShowing
	{
		get { return m_IsShowing; }
	}

	private void Awake()
	{
		m_IsShowing = gameObject.active;
	}

	public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode)
	{
		return GetTransition((int)mode);
	}

	public EZTransition GetTransition(int index)
	{
		if (m_Transitions == null)
		{
			m_Transitions = new EZTransition[4];
			for (int i = 0; i < m_Transitions.Length; i++)
				m_Transitions[i] = new EZTransition(this, (UIPanelManager.SHOW_MODE)i);
		}
		return m_Transitions[index];
	}

	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		GetTransition(mode).Start();
	}

	public void BringIn()
	{
		StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}

	public void Dismiss()
	{
		StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}

	/// <summary>A copy (Instantiate) gets transitions of its own.</summary>
	internal override void AfterClone()
	{
		m_Transitions = null;
	}

	internal void OnTransitionStarting(EZTransition transition)
	{
		foreach (EZTransition other in m_Transitions)
			if (other != transition)
				other.Stop();
		if (IsBringIn(transition.m_Mode))
		{
			m_IsShowing = true;
			gameObject.active = true;
		}
		else
		{
			m_IsShowing = false;
		}
	}

	internal void OnTransitionEnded(EZTransition transition)
	{
		if (!IsBringIn(transition.m_Mode))
			gameObject.active = false;
	}

	private static bool IsBringIn(UIPanelManager.SHOW_MODE mode)
	{
		return mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack;
	}
}
