/*
 * Draws a stored path as red line segments in the editor while it is shown. SetPath keeps the
 * caller's list itself, so later edits to that list appear in the drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPathGizmo : MonoBehaviour {

	private bool m_Show = false;

	private List<Vector3> m_PositionList = new List<Vector3>();

	#region monobehaviour methods
	void OnDrawGizmos()
	{
		if(m_Show) {
			if(m_PositionList.Count > 0) {
				Gizmos.color = Color.red;
				// n points give n-1 segments, so a single point draws nothing.
				for(int i = 0; i < m_PositionList.Count-1; i++) {
					Vector3 pos1 = m_PositionList[i];
					Vector3 pos2 = m_PositionList[i+1];
					Gizmos.DrawLine(pos1, pos2);
				}
			}
		}
	}

	#endregion

	#region public methods

	public void Show()
	{
		m_Show = true;
	}

	public void Hide()
	{
		m_Show = false;
	}

	public void SetPath(List<Vector3> path)
	{
		m_PositionList = path;
	}
	#endregion
}
