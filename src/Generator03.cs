using UnityEngine;

public class Generator03 : GeneratorTowerBase
{
	// sprites
	SpriteAnimator m_SpriteBase;
	SpriteAnimator m_SpritePanel1;
	SpriteAnimator m_SpritePanel2;
	SpriteAnimator m_SpritePanel3;
	SpriteAnimator m_SpritePanel4;
	
	protected override void Awake()
	{
		// initialize animation
		m_Animation = this.GetComponent<Animation>();
        if (m_Animation == null)
        {
            Debug.LogWarning("Generator03.LoadGeneratorData(): Cannot find component 'Animation'");
        }
		
		// Because we have multiple meshes on the same model, we need to get .mesh property from each of the meshes to get access to unique material data
		MeshFilter mf;
		GameObject meshGO;
		
		// base mesh
		meshGO = this.transform.FindChild("gen03_base").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			// Each part reads its own .mesh so that its frame changes stay separate from the
			// shared asset and from the other panels.
			m_SpriteBase = new SpriteAnimator(mf.mesh, 2);	
		}
		
		// solar panel 1 mesh
		meshGO = this.transform.FindChild("gen03_solar_01").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpritePanel1 = new SpriteAnimator(mf.mesh, 2);
		}
		
		// solar panel 2 mesh
		meshGO = this.transform.FindChild("gen03_solar_02").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpritePanel2 = new SpriteAnimator(mf.mesh, 2);	
		}
		
		// solar panel 3 mesh
		meshGO = this.transform.FindChild("gen03_solar_03").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpritePanel3 = new SpriteAnimator(mf.mesh, 2);	
		}
		
		// solar panel 4 mesh
		meshGO = this.transform.FindChild("gen03_solar_04").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpritePanel4 = new SpriteAnimator(mf.mesh, 2);
		}
		
		// All five animators are created before base.Awake, which may already set a condition.
		base.Awake();
	}
	
	protected override void LoadGeneratorData()
	{
		m_TowerClass = TowerClass.Gen_03;
	}
	
	protected override void SetConditionHigh()
	{
		// Every condition method sets all five parts to the same row so that the panels never show
		// mixed states. Row 0 is high, 1 moderate, 2 weak and 3 die.
		m_Animation.CrossFade("high");
		m_SpriteBase.SetAnimation(0, 0);		// high
		m_SpritePanel1.SetAnimation(0, 0);		// high
		m_SpritePanel2.SetAnimation(0, 0);		// high
		m_SpritePanel3.SetAnimation(0, 0);		// high
		m_SpritePanel4.SetAnimation(0, 0);		// high
	}
	
	protected override void SetConditionModerate()
	{
		m_Animation.CrossFade("moderate");
		m_SpriteBase.SetAnimation(1, 1);		// moderate
		m_SpritePanel1.SetAnimation(1, 1);		// moderate
		m_SpritePanel2.SetAnimation(1, 1);		// moderate
		m_SpritePanel3.SetAnimation(1, 1);		// moderate
		m_SpritePanel4.SetAnimation(1, 1);		// moderate
	}
	
	protected override void SetConditionWeak()
	{
		m_Animation.CrossFade("weak");
		m_SpriteBase.SetAnimation(2, 2);		// weak
		m_SpritePanel1.SetAnimation(2, 2);		// weak
		m_SpritePanel2.SetAnimation(2, 2);		// weak
		m_SpritePanel3.SetAnimation(2, 2);		// weak
		m_SpritePanel4.SetAnimation(2, 2);		// weak
	}
	
	protected override void SetConditionDie()
	{
		m_Animation.CrossFade("die");
		m_SpriteBase.SetAnimation(3, 3);		// die
		m_SpritePanel1.SetAnimation(3, 3);		// die
		m_SpritePanel2.SetAnimation(3, 3);		// die
		m_SpritePanel3.SetAnimation(3, 3);		// die
		m_SpritePanel4.SetAnimation(3, 3);		// die
	}
}
