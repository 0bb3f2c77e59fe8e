/*
 * Shows "build : " plus the configured version as this object's SpriteText text.
 */
using UnityEngine;

public class Build : MonoBehaviour {

	public string BuildVersion;

	void Awake()
	{
		SpriteText st = GetComponent<SpriteText>();
		if(st != null) {
			st.Text = "build : " + BuildVersion;
		}
	}
}
