/*
 * Concrete enemy icon that finds its button and sprite children on Awake. When selected, it passes
 * its enemy id to the almanac, dismisses its owning panel and brings in the almanac panel.
 */
using UnityEngine;

public class EnemyHexIcon : EnemyIconBase 
{
	public UIPanel PanelOwner;	public UIPanel PanelAlmanac;	public EnemyAlmanac EnemyAlmanac;
	
	#region EnemyIconBase members
	protected override void Awake()
	{
		base.Awake ();
		
		// The base class's Disable and SetEnemyId only act when both references found here are
		// set.
		GameObject obj = transform.FindChild("Button").gameObject;
		if( obj != null )
		{
			m_Button = (obj.GetComponent( typeof( UIButton ) ) as UIButton);
		}
		
		obj = transform.FindChild("Icon").gameObject;
		if( obj != null )
		{
			m_Icon = (obj.GetComponent( typeof( PackedSprite ) ) as PackedSprite);
		}
	}

	protected override void Start()
	{
		base.Start ();
	}

	protected override void Update ()
	{
		base.Update ();
	}
	
	public override void OnSelectIcon ()
	{
		// This runs before the panel change, so the almanac already holds the chosen class when
		// its bring-in end delegate fires. If SetEnemyId was never called, -1 is passed.
		EnemyAlmanac.SetEnemyClass( m_EnemyId );
		
		if(PanelOwner != null )
		{
			PanelOwner.Dismiss();
		}
		
		if( PanelAlmanac != null )
		{
			// The delegate is added before BringIn so it is in place when the bring-in transition ends.
			PanelAlmanac.GetTransition( UIPanelManager.SHOW_MODE.BringInForward ).AddTransitionEndDelegate( EnemyAlmanac.OnAlmanacPanelBroughtIn );
			PanelAlmanac.BringIn();
		}
	}
	
	#endregion
}
