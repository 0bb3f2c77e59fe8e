using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of one prefab for reuse. Spawn activates a copy, creating a new one when
/// none is left, and calls the activate method on it before returning it. Recycle only
/// deactivates the copy and keeps it for the next Spawn.
/// </summary>
public class ObjectPool
{
	#region private variables
	private GameObject m_Prefab;
	/// <summary>
	/// True switches the whole hierarchy on and off (SetActiveRecursively), for prefabs whose
	/// visuals live in child objects; false switches only the root object (active).
	/// </summary>
	private bool m_IsRecursive;
	private ActivateDelegate m_ActivateMethod;
	private Queue<GameObject> m_Inactive = new Queue<GameObject>();
	#endregion

	#region constructor
	/// <summary>
	/// Creates count copies at once, so their Awake runs now; they wait inactive for Spawn.
	/// </summary>
	public ObjectPool(GameObject prefab, int count, bool isRecursive, ActivateDelegate activateMethod)
	{
		m_Prefab = prefab;
		m_IsRecursive = isRecursive;
		m_ActivateMethod = activateMethod;

		for (int i = 0; i < count; i++)
		{
			GameObject copy = Object.Instantiate(m_Prefab) as GameObject;
			SetActive(copy, false);
			m_Inactive.Enqueue(copy);
		}
	}
	#endregion

	#region private methods
	private void SetActive(GameObject copy, bool state)
	{
		if (m_IsRecursive)
		{
			copy.SetActiveRecursively(state);
		}
		else
		{
			copy.active = state;
		}
	}
	#endregion

	#region public methods
	/// <summary>
	/// The copy is already active when the activate method runs, so that method may start
	/// coroutines on it.
	/// </summary>
	public GameObject Spawn()
	{
		GameObject copy;
		if (m_Inactive.Count > 0)
		{
			copy = m_Inactive.Dequeue();
		}
		else
		{
			copy = Object.Instantiate(m_Prefab) as GameObject;
		}
		SetActive(copy, true);

		if (m_ActivateMethod != null)
		{
			m_ActivateMethod(copy);
		}

		return copy;
	}

	/// <summary>
	/// Does not call the activate method, and leaves parent and position as they are.
	/// </summary>
	public void Recycle(GameObject copy)
	{
		SetActive(copy, false);
		m_Inactive.Enqueue(copy);
	}

	public void SetActivateMethod(ActivateDelegate activateMethod)
	{
		m_ActivateMethod = activateMethod;
	}
	#endregion
}
