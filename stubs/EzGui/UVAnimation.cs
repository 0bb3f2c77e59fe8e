// Stand-in for the sprite package's frame animation (UVAnimation): named frames played at a frame
// rate, once or looped, with an action when it ends.
public class UVAnimation
{
	public enum ANIM_END_ACTION
	{
		Do_Nothing,
		Deactivate
	}

	public string name = "";
	public SPRITE_FRAME[] frames = new SPRITE_FRAME[0];
	/// <summary>Frames per second.</summary>
	public float framerate = 15f;
	/// <summary>How many times it repeats after the first run; negative loops forever.</summary>
	public int loopCycles;
	public ANIM_END_ACTION onAnimEnd = ANIM_END_ACTION.Do_Nothing;

	internal int m_CurFrame;

	public SPRITE_FRAME GetFrame(int index)
	{
		return frames[index];
	}

	public int GetFrameCount()
	{
		return frames.Length;
	}

	/// <summary>The frame now shown.</summary>
	public int GetCurPosition()
	{
		return m_CurFrame;
	}

	internal UVAnimation Copy()
	{
		return (UVAnimation)MemberwiseClone();
	}
}
