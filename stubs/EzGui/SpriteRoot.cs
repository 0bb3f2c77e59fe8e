// Stand-in for the sprite package's sprite root: a centred quad of width x height that shows one
// atlas rectangle. No rendering; the values are kept.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	private Rect m_UVs;

	/// <summary>Atlas rectangle now shown.</summary>
	public Rect UVs
	{
		get { return m_UVs; }
	}

	/// <summary>Top-left corner relative to the object's position.</summary>
	public Vector3 TopLeft
	{
		get { return new Vector3(-width * 0.5f, height * 0.5f, 0f); }
	}

	/// <summary>Bottom-right corner relative to the object's position.</summary>
	public Vector3 BottomRight
	{
		get { return new Vector3(width * 0.5f, -height * 0.5f, 0f); }
	}

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	public void SetUVs(Rect uvs)
	{
		m_UVs = uvs;
	}
}
