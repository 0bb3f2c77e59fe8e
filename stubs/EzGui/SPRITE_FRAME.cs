// Stand-in for the sprite package's frame record (SPRITE_FRAME): where a frame sits in the atlas.
using UnityEngine;

public struct SPRITE_FRAME
{
	public Rect uvs;

	public SPRITE_FRAME(Rect uvs)
	{
		this.uvs = uvs;
	}
}
