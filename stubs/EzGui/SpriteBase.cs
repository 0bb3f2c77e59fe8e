// Stand-in for the sprite package's sprite base: the animation now playing, pause, and the
// delegate called when an animation completes.
public class SpriteBase : SpriteRoot
{
	public delegate void AnimCompleteDelegate(SpriteBase sprite);

	protected AnimCompleteDelegate m_AnimComplete;
	protected UVAnimation m_CurAnim;
	protected int m_CurAnimIndex = -1;
	protected bool m_IsPlaying;
	protected bool m_IsPaused;

	public int CurAnimIndex
	{
		get { return m_CurAnimIndex; }
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del)
	{
		m_AnimComplete = del;
	}

	public void PauseAnim()
	{
		m_IsPaused = true;
	}
}
