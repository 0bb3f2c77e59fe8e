/*
 * On Awake, remaps the UVs of the TurretBase and Turret child meshes to one cell of a texture
 * atlas. The cell is chosen by the inspector fields Size, Column and Row.
 */
using UnityEngine;

public class WeaponDisplayDouble : MonoBehaviour 
{
	public int 	Size;
	public int 	Column;
	public int 	Row;
		
	private void Awake()
	{
		MeshFilter 	filter;
		GameObject 	go = transform.FindChild("TurretBase").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, Size, Column, Row);
		}
		go = transform.FindChild("Turret").gameObject;
		if (go != null)
		{
			filter = go.GetComponent<MeshFilter>();
			UvUtility.FitSingleTextureToAtlas(filter.mesh, Size, Column, Row);
		}
	}
}
