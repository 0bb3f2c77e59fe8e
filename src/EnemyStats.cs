/*
 * Shows an enemy's attack, protection and speed as three progress bars and handles the back
 * button. SetStats fills the bars and remembers which panel to return to. OnSelectBackBtn
 * dismisses OwnerPanel and brings that panel back in.
 */
using UnityEngine;

public class EnemyStats : MonoBehaviour 
{
	UIProgressBar m_AttackLevel;
	UIProgressBar m_ProtectionLevel;
	UIProgressBar m_SpeedLevel;
	
	private UIPanel m_ReturnPanel;
	public UIPanel OwnerPanel;
	
	private void Awake()
	{
		// Bars are looked up by child name here, so SetStats must run after Awake or it writes to
		// null bars.
		GameObject obj = transform.FindChild( "LevelAttack" ).gameObject;
		if( obj != null )
		{
			m_AttackLevel = obj.GetComponent<UIProgressBar>();	
		}
		
		obj = transform.FindChild( "LevelProtection" ).gameObject;
		if( obj != null )
		{
			m_ProtectionLevel = obj.GetComponent<UIProgressBar>();	
		}
		
		obj = transform.FindChild( "LevelSpeed" ).gameObject;
		if( obj != null )
		{
			m_SpeedLevel = obj.GetComponent<UIProgressBar>();	
		}
	}
	
	private void Start ()
	{}
	
	private void Update()
	{}

	public void SetStats( float attack, float protection, float speed, UIPanel returnPanel )
	{
		m_AttackLevel.Value = attack;
		m_ProtectionLevel.Value = protection;
		m_SpeedLevel.Value = speed;
		// Kept for OnSelectBackBtn; when it is null, going back only dismisses OwnerPanel.
		m_ReturnPanel = returnPanel;
	}
	
	public void OnSelectBackBtn()
	{
		// Both transitions use the back direction.
		OwnerPanel.StartTransition( UIPanelManager.SHOW_MODE.DismissBack );
		
		if( m_ReturnPanel != null )
		{
			m_ReturnPanel.StartTransition( UIPanelManager.SHOW_MODE.BringInBack );
		}
	}
}
