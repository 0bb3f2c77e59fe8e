// Stand-in for the GUI package's progress bar (UIProgressBar): the filled share, 0 to 1.
public class UIProgressBar : AutoSpriteControlBase
{
	private float m_Value;

	public float Value
	{
		get { return m_Value; }
		set { m_Value = value; }
	}
}
