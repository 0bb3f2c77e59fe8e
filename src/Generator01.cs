using UnityEngine;

/// <summary>
/// Generator01 is a thermal power generator and has the least amount of power output.
/// </summary>
public class Generator01 : GeneratorTowerBase
{
	// sprites
	SpriteAnimator m_SpriteBase;
	SpriteAnimator m_SpriteCylinder;
	
	protected override void Awake()
	{
		// initialize animation
		m_Animation = this.GetComponent<Animation>();
        if (m_Animation == null)
        {
            Debug.LogWarning("Generator01.LoadGeneratorData(): Cannot find component 'Animation'");
        }
		
		// Because we have multiple meshes on the same model, we need to get .mesh property from each of the meshes to get access to unique material data
		MeshFilter mf;
		GameObject meshGO;
		
		// base mesh
		meshGO = this.transform.FindChild("gen01_base").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpriteBase = new SpriteAnimator(mf.mesh, 2);	
		}
		
		// cylinder mesh
		meshGO = this.transform.FindChild("gen01_cylinder").gameObject;
		if(meshGO != null)
		{
			mf = meshGO.GetComponent<MeshFilter>();
			m_SpriteCylinder = new SpriteAnimator(mf.mesh, 2);	
		}
		
		// This runs after the sprites are set up, so anything the base Awake triggers can already
		// use them.
		base.Awake();
	}
	
	protected override void LoadGeneratorData()
	{
		m_TowerClass = TowerClass.Gen_01;
	}
	
	protected override void SetConditionHigh()
	{
		m_Animation.CrossFade("high");
		// Sprite rows 0 to 3 follow the conditions high, moderate, weak and die, matching the clip
		// names.
		m_SpriteCylinder.SetAnimation(0, 0);		// high
		m_SpriteBase.SetAnimation(0, 0);		// high
	}
	
	protected override void SetConditionModerate()
	{
		m_Animation.CrossFade("moderate");
		m_SpriteCylinder.SetAnimation(1, 1);		// moderate
		m_SpriteBase.SetAnimation(1, 1);		// moderate
	}
	
	protected override void SetConditionWeak()
	{
		m_Animation.CrossFade("weak");
		m_SpriteCylinder.SetAnimation(2, 2);		// weak
		m_SpriteBase.SetAnimation(2, 2);		// weak
	}
	
	protected override void SetConditionDie()
	{
		m_Animation.CrossFade("die");
		m_SpriteCylinder.SetAnimation(3, 3);		// die
		m_SpriteBase.SetAnimation(3, 3);		// die
	}
}
