// Stand-in for the GUI package's panel transition (EZTransition): it runs for a short unscaled time,
// applies its effect on the panel and then calls its end delegates.
public class EZTransition
{
	public delegate void OnTransitionEndDelegate(EZTransition transition);

	/// <summary>Unscaled seconds a transition takes (the engine's frame loop advances it).</summary>
	private const float Duration = 0.25f;

	internal readonly UIPanelBase m_Panel;
	internal readonly UIPanelManager.SHOW_MODE m_Mode;
	private OnTransitionEndDelegate m_EndDelegates;
	private float m_Remaining;
	private bool m_IsRunning;

	internal EZTransition(UIPanelBase panel, UIPanelManager.SHOW_MODE mode)
	{
		m_Panel = panel;
		m_Mode = mode;
	}

	/// <summary>Starts (or restarts) the transition; other running transitions of the panel stop.</summary>
	public void Start()
	{
		m_Panel.OnTransitionStarting(this);
		m_Remaining = Duration;
		m_IsRunning = true;
		EZTransitionDriver.Add(this);
	}

	public bool IsRunning()
	{
		return m_IsRunning;
	}

	public void AddTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		m_EndDelegates += del;
	}

	public void RemoveTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		m_EndDelegates -= del;
	}

	/// <summary>Stops without effect or delegates.</summary>
	internal void Stop()
	{
		m_IsRunning = false;
	}

	/// <summary>Advances by unscaled seconds; returns false once the transition is no longer running.</summary>
	internal bool Advance(float seconds)
	{
		if (!m_IsRunning)
			return false;
		if (m_Panel == null)
		{
			m_IsRunning = false;
			return false;
		}
		m_Remaining -= seconds;
		if (m_Remaining > 0f)
			return true;
		m_IsRunning = false;
		m_Panel.OnTransitionEnded(this);
		if (m_EndDelegates != null)
			m_EndDelegates(this);
		return m_IsRunning; // a delegate may have started it again
	}
}
