/*
 * Shared base for enemy icons. Subclasses fill the button and sprite references. SetEnemyId shows
 * that enemy's frame and enables the button, Disable disables it on a fixed frame, and each
 * subclass decides what selection does.
 */
using UnityEngine;

public abstract class EnemyIconBase : MonoBehaviour 
{
	/// <summary>
	/// Stays -1 until SetEnemyId runs.
	/// </summary>
	protected int m_EnemyId = -1;
	
	protected UIButton m_Button;
	protected PackedSprite m_Icon;
	
	protected virtual void Awake()
	{}

	protected virtual void Start()
	{}

	protected virtual void Update ()
	{}
	
	public virtual void Disable()
	{
		if( m_Button != null && m_Icon != null )
		{
			m_Button.SetControlState( UIButton.CONTROL_STATE.DISABLED ); 
			// Frame 8 is used here whatever the current id is.
			m_Icon.SetUVs( m_Icon.animations[ 0 ].GetFrame( 8 ).uvs ); 
		}
		else
		{
			Debug.LogWarning( "EnemyIconBase.Disable() UIButton and/or PackedSprite references not initialized." );
		}
	}
	
	public virtual void SetEnemyId( int id )
	{
		m_EnemyId = id;
		if( m_Button != null && m_Icon != null )
		{
			// The id doubles as the frame index into the first animation, so id 3 shows frame 3.
			m_Icon.SetUVs( m_Icon.animations[ 0 ].GetFrame( id ).uvs );
			
			m_Button.SetControlState( UIButton.CONTROL_STATE.NORMAL ); 	
		}
		else
		{
			Debug.LogWarning( "EnemyIconBase.SetEnemyId() UIButton and/or PackedSprite references not initialized." );
		}
	}
	
	public abstract void OnSelectIcon();
}
