/*
 * On Awake, remaps the TowerMesh child's UVs to the atlas cell set by the inspector fields Size,
 * Column and Row.
 */
using UnityEngine;

public class WeaponDisplaySingle : MonoBehaviour 
{
	public int 	Size;
	public int 	Column;
	public int 	Row;
		
	private void Awake()
	{
		MeshFilter 	filter;
		GameObject 	go = transform.FindChild("TowerMesh").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, Size, Column, Row);
		}
	}
}
