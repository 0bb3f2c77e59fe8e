using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays frames of a size×size atlas by swapping whole UV arrays, all precomputed in the
/// constructor.
/// </summary>
public class SpriteAnimator
{
	/* UV way of doing (sprite index - offset):

		original:
		o_(0, 1)  o_(1, 1)
		o_(0, 0)  o_(1, 0)
		
		row 0:
		- I0: o_(0, 1)  o_(1, 1) - I1: o_(0, 1)  o_(1, 1) - I2: o_(0, 1)  o_(1, 1)
		- I0: o_(0, 0)  o_(1, 0) - I1: o_(0, 0)  o_(1, 0) - I1: o_(0, 0)  o_(1, 0)
		row 1:
		- I3: o_(0, 1)  o_(1, 1) - I4: o_(0, 1)  o_(1, 1) - I5: o_(0, 1)  o_(1, 1)
		- I3: o_(0, 0)  o_(1, 0) - I4: o_(0, 0)  o_(1, 0) - I5: o_(0, 0)  o_(1, 0)
		row 2:
		- I6: o_(0, 1)  o_(1, 1) - I7: o_(0, 1)  o_(1, 1) - I8: o_(0, 1)  o_(1, 1)
		- I6: o_(0, 0)  o_(1, 0) - I7: o_(0, 0)  o_(1, 0) - I8: o_(0, 0)  o_(1, 0)

		new:
		I0_(0, 1)  I0_(1, 1) - I1_(0, 1)  I1_(1, 1) - I2_(0, 1)  I2_(1, 1)
		I0_(0, 0)  I0_(1, 0) - I1_(0, 0)  I1_(1, 0) - I2_(0, 0)  I2_(1, 0)
		I3_(0, 1)  I3_(1, 1) - I4_(0, 1)  I4_(1, 1) - I5_(0, 1)  I5_(1, 1)
		I3_(0, 0)  I3_(1, 0) - I4_(0, 0)  I4_(1, 0) - I5_(0, 0)  I5_(1, 0)
		I6_(0, 1)  I6_(1, 1) - I7_(0, 1)  I7_(1, 1) - I8_(0, 1)  I8_(1, 1)
		I6_(0, 0)  I6_(1, 0) - I7_(0, 0)  I7_(1, 0) - I8_(0, 0)  I8_(1, 0)
	*/
	private Mesh m_Mesh;
	private List<Vector2[]> m_UvCoords;

	// Animation (sequence) parameters.
	private int m_Start;
	private int m_End;
	private float m_Delay;
	private float m_TimeDelay;
	private int m_AnimIndex;
	private bool m_IsLooping;
	private bool m_IsIdle;
	private AnimState m_NextAnimation;
	private readonly int m_Size;		// Texture atlas might not be square, using separate width_size & height_size is not implemented.
	private Vector2[] m_UvOriginal;

	public SpriteAnimator(Mesh mesh, int size)
	{
		m_Mesh = mesh;
		m_Size = size;
		m_UvOriginal = m_Mesh.uv;

		// The outer loop moves down and the inner loop moves right, so frame index = row*size +
		// column, counted from the starting cell. Example: size 4, frame 6 is offset (+0.5, -0.25).
		m_UvCoords = new List<Vector2[]>(m_Size * m_Size);
		float offset = 1f / (float)m_Size;
		float offset_x = 0f, offset_y = 0f;
		for(int i = 0; i < m_Size; i++)
		{
			for(int j = 0; j < m_Size; j++)
			{
				Vector2[] updatedUVs;
				// A negative v moves down the atlas because v grows upward.
				CreateOffsetUV(offset_x, -offset_y, m_UvOriginal, out updatedUVs);
				m_UvCoords.Add(updatedUVs);

				offset_x += offset;
			}
			offset_y += offset;
			offset_x = 0f;
		}

		// Initial animation parameters.
		m_Start = 0;
		m_End = 0;
		m_Delay = 0f;
		m_TimeDelay = 0f;
		m_AnimIndex = 0;
		m_IsIdle = false;
		m_IsLooping = true;
	}
	public bool IsIdle
	{
		get { return m_IsIdle; }
	}
	public void SetAnimation(int start, int end)
	{
		SetAnimation(start, end, 0f, false);
	}
	public void SetAnimation(int start, int end, float animDelay, bool loop)
	{
		m_Start = start;
		m_End = end;
		m_Delay = animDelay;
		m_AnimIndex = m_Start;
		m_IsLooping = loop;
		m_IsIdle = false;
		m_NextAnimation = null;

		// Shows the first frame at once. m_TimeDelay is not reset, so the countdown already
		// running carries over.
		m_Mesh.uv = m_UvCoords[m_AnimIndex];
	}
	public void SetNextAnimation(int start, int end, float animDelay, bool loop)
	{
		m_NextAnimation = new AnimState(start, end, animDelay, loop);
	}
	public void Update(float deltaTime)
	{
		// Animation is complete or doesn't have start/end/delay paramters.
		if(m_Start == m_End || m_Delay <= 0f || m_IsIdle)
		{
			return;
		}

		// The frame switches on the tick after the timer goes below zero, so each frame lasts a
		// little more than m_Delay.
		if(m_TimeDelay >= 0f)
		{
			m_TimeDelay -= deltaTime;
		}
		else
		{
			// UV way of doing.
			m_Mesh.uv = m_UvCoords[m_AnimIndex];	// Update UV.
			
			// Find next animation item.
			if(m_Start < m_End)
			{
				m_AnimIndex++;
				if(m_AnimIndex > m_End)
				{
					// This may switch to the queued animation. The next line then resets to the
					// new m_Start.
					ReadyForNext();
					m_AnimIndex = m_Start;
				}
			}
			else
			{
				m_AnimIndex--;
				if(m_AnimIndex < m_End)
				{
					ReadyForNext();
					m_AnimIndex = m_Start;
				}
			}
			m_TimeDelay = m_Delay;
		}
	}
	/// <summary>
	/// Does not set idle, so a later Update can apply atlas frames again.
	/// </summary>
	public void Reset()
	{
		// Back to the original UV.
		m_Mesh.uv = m_UvOriginal;
	}

	// Helper functions.
	private void ReadyForNext()
	{
		// A queued animation wins over looping, and SetAnimation clears it so it plays only once.
		if(m_NextAnimation != null)
		{
			SetAnimation(m_NextAnimation.Start, m_NextAnimation.End, m_NextAnimation.Delay, 
							m_NextAnimation.IsLoop);
		}
		else if(!m_IsLooping)
		{
			m_IsIdle = true;
		}
	}
	/// <summary>
	/// Offsets are added without scaling, so the mesh's original UVs must already cover one cell
	/// (1/size).
	/// </summary>
	private void CreateOffsetUV(float offset_x, float offset_y, Vector2[] originalUVs, out Vector2[] updatedUVs)
	{
		int uvCount = originalUVs.Length;
		updatedUVs = new Vector2[uvCount];

		// Make a copy of original uv index and adjust its x,y offset.
		for(int i = 0; i < uvCount; i++)
		{
			Vector2 o = originalUVs[i];
			updatedUVs[i] = new Vector2(o.x + offset_x, o.y + offset_y);
		}
	}

	private class AnimState
	{
		private int m_Start;
		private int m_End;
		private float m_Delay;  // in seconds.
		private bool m_Loop;

		public AnimState(int start, int end, float delay, bool loop)
		{
			m_Start = start;
			m_End = end;
			m_Delay = delay;
			m_Loop = loop;
		}
		public int Start { get { return m_Start; } }
		public int End { get { return m_End; } }
		public float Delay { get { return m_Delay; } }
		public bool IsLoop { get { return m_Loop; } }
	}

	private void PrintUVs()
	{
		int i = 0;
		foreach(Vector2[] uv in m_UvCoords)
		{
			string content = i.ToString() + "> ";
			for(int j = 0; j < uv.Length; j++)
			{
				Vector2 actual = uv[j];
				content += j.ToString() + ": " + actual.ToString("0.000") + " ";
			}
			Debug.Log(content);
			i++;
		}
	}
}
