// Stand-in for the GUI package's button (UIButton): a control state, and a press that (unless
// DISABLED) sends the input delegates PRESS then TAP and calls methodToInvoke on scriptWithMethodToInvoke.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		ACTIVE,
		DISABLED
	}

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	private CONTROL_STATE m_ControlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState
	{
		get { return m_ControlState; }
	}

	public void SetControlState(CONTROL_STATE state)
	{
		m_ControlState = state;
	}

	/// <summary>Simulates a tap on the button (host and tests).</summary>
	public virtual void Press()
	{
		if (m_ControlState == CONTROL_STATE.DISABLED)
			return;
		SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
		SendInput(POINTER_INFO.INPUT_EVENT.TAP);
		CallScriptMethod(scriptWithMethodToInvoke, methodToInvoke);
	}
}
