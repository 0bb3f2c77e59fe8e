using UnityEngine;

public class Generator02 : GeneratorTowerBase
{
	// sprites
	SpriteAnimator m_SpriteBase;
	SpriteAnimator m_SpriteBlade;
	
	protected override void Awake()
	{
		// initialize animation
		m_Animation = this.GetComponent<Animation>();
        if (m_Animation == null)
        {
            Debug.LogWarning("Generator02.LoadGeneratorData(): Cannot find component 'Animation'");
        }
		
		// Because we have multiple meshes on the same model, we need to get .mesh property from each of the meshes to get access to unique material data
		MeshFilter mf;
		GameObject meshGO;
		
		// base mesh
		meshGO = this.transform.FindChild("gen02_base").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpriteBase = new SpriteAnimator(mf.mesh, 2);	
		}
		
		// blade sprite mesh
		meshGO = this.transform.FindChild("gen02_blade").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpriteBlade = new SpriteAnimator(mf.mesh, 2);
		}
		
		// The sprites are created before base.Awake so that any condition change it starts can
		// reach them.
		base.Awake();
	}
	
	protected override void LoadGeneratorData()
	{
		m_TowerClass = TowerClass.Gen_02;
	}
	
	protected override void SetConditionHigh()
	{
		m_Animation.CrossFade("high");
		// The blade and base use the same row index for each condition: 0 is high and 3 is die.
		m_SpriteBlade.SetAnimation(0, 0);		// high
		m_SpriteBase.SetAnimation(0, 0);		// high
	}
	
	protected override void SetConditionModerate()
	{
		m_Animation.CrossFade("moderate");
		m_SpriteBlade.SetAnimation(1, 1);		// moderate
		m_SpriteBase.SetAnimation(1, 1);		// moderate
	}
	
	protected override void SetConditionWeak()
	{
		m_Animation.CrossFade("weak");
		m_SpriteBlade.SetAnimation(2, 2);		// weak
		m_SpriteBase.SetAnimation(2, 2);		// weak
	}
	
	protected override void SetConditionDie()
	{
		m_Animation.CrossFade("die");
		m_SpriteBlade.SetAnimation(3, 3);		// die
		m_SpriteBase.SetAnimation(3, 3);		// die
	}
}
