// Stand-in for the GUI package's animated control base: data a control carries, input delegates,
// and the call of a script's method by name (the package's inspector wiring).
using System;
using System.Reflection;
using UnityEngine;

public class AutoSpriteControlBase : AutoSpriteBase, IEZDragDrop
{
	private object m_Data;
	private EZInputDelegate m_InputDelegates;

	public object Data
	{
		get { return m_Data; }
		set { m_Data = value; }
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		m_InputDelegates += del;
	}

	protected void SendInput(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		if (m_InputDelegates != null)
			m_InputDelegates(ref ptr);
	}

	/// <summary>Calls the parameterless method of that name (any access level) on the script, if both are set.</summary>
	internal static void CallScriptMethod(MonoBehaviour script, string methodName)
	{
		if (script == null || string.IsNullOrEmpty(methodName))
			return;
		for (Type t = script.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null)
			{
				try
				{
					m.Invoke(script, null);
				}
				catch (TargetInvocationException e)
				{
					EngineHost.LogException(e.InnerException);
				}
				return;
			}
		}
		Debug.LogError("Method '" + methodName + "' not found on " + script.GetType().Name + ".");
	}
}
