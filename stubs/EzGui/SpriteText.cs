// Stand-in for the GUI package's text component (SpriteText): the text the player reads.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	private string m_Text = "";

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value; }
	}
}
