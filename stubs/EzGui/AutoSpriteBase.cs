// Stand-in for the sprite package's animated sprite base: holds the animations and plays them at
// their frame rate in scaled time (driven by Update); at the end it applies the animation's end
// action and calls the anim-complete delegate.
using UnityEngine;

public class AutoSpriteBase : SpriteBase
{
	public UVAnimation[] animations = new UVAnimation[0];
	private float m_FrameTime;
	private int m_LoopsLeft;

	public void PlayAnim(int index)
	{
		PlayAnim(index, 0);
	}

	public void PlayAnim(int index, int frame)
	{
		m_CurAnimIndex = index;
		m_CurAnim = animations[index];
		m_LoopsLeft = m_CurAnim.loopCycles;
		m_IsPlaying = true;
		m_IsPaused = false;
		SetCurFrame(frame);
	}

	public void UnpauseAnim()
	{
		m_IsPaused = false;
	}

	/// <summary>Shows that frame of the current animation and times the next one from now.</summary>
	public void SetCurFrame(int frame)
	{
		m_CurAnim.m_CurFrame = frame;
		m_FrameTime = 0f;
		SetUVs(m_CurAnim.GetFrame(frame).uvs);
	}

	public UVAnimation GetAnim(string animName)
	{
		foreach (UVAnimation anim in animations)
			if (anim.name == animName)
				return anim;
		return null;
	}

	public UVAnimation GetCurAnim()
	{
		return m_CurAnim;
	}

	private void Update()
	{
		if (!m_IsPlaying || m_IsPaused || m_CurAnim.framerate <= 0f)
			return;
		m_FrameTime += Time.deltaTime;
		float frameLength = 1f / m_CurAnim.framerate;
		while (m_IsPlaying && m_FrameTime >= frameLength)
		{
			m_FrameTime -= frameLength;
			int next = m_CurAnim.m_CurFrame + 1;
			if (next < m_CurAnim.GetFrameCount())
			{
				m_CurAnim.m_CurFrame = next;
				SetUVs(m_CurAnim.GetFrame(next).uvs);
			}
			else if (m_LoopsLeft != 0)
			{
				if (m_LoopsLeft > 0)
					m_LoopsLeft--;
				m_CurAnim.m_CurFrame = 0;
				SetUVs(m_CurAnim.GetFrame(0).uvs);
			}
			else
			{
				EndAnim();
				return;
			}
		}
	}

	private void EndAnim()
	{
		m_IsPlaying = false;
		if (m_CurAnim.onAnimEnd == UVAnimation.ANIM_END_ACTION.Deactivate)
			gameObject.active = false;
		if (m_AnimComplete != null)
			m_AnimComplete(this);
	}

	/// <summary>Animations hold play state, so a copy (Instantiate) gets animations of its own, copied from these.</summary>
	internal override void AfterClone()
	{
		for (int i = 0; i < animations.Length; i++)
			animations[i] = animations[i].Copy();
		m_CurAnim = m_CurAnimIndex < 0 ? null : animations[m_CurAnimIndex];
	}
}
