using UnityEngine;

public class SpriteAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Starts the first animation once; a missing PackedSprite is silently ignored.
		PackedSprite sprite = GetComponent<PackedSprite>();
		if (sprite != null) {
			sprite.PlayAnim(0);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
