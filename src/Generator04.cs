/*
 * Generator tower whose look follows its condition. Awake collects the Animation component, the
 * base and bar meshes wrapped in SpriteAnimator, and the FusionSprite child, then calls
 * base.Awake. Each SetCondition method cross-fades the matching animation clip, sets both mesh
 * animators to the same index and resizes the fusion sprite. LoadGeneratorData sets the tower
 * class and turns the fusion sprite on.
 */
using UnityEngine;

public class Generator04 : GeneratorTowerBase {

	// Sprite stuffs
	private SpriteAnimator m_SpriteBase;
	private SpriteAnimator m_SpriteFrame;
	private PackedSprite m_PSpriteFusion;
	
	protected override void Awake() {
		m_Animation = GetComponent<Animation>();
		if(m_Animation == null) {
			Debug.LogWarning("Generator03.LoadGeneratorData(): Cannot find component 'Animation'");
		}
		
		// Gets base sprite
		GameObject go = transform.FindChild("gen04_base").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			m_SpriteBase = new SpriteAnimator(mf.mesh, 2);
		}

		// Gets frame sprite
		go = transform.FindChild("gen04_bars").gameObject;
		if(go != null) {
			MeshFilter mf = go.GetComponent<MeshFilter>();
			m_SpriteFrame = new SpriteAnimator(mf.mesh, 2);
		}
		
		// Get the fusion sprite
		go = transform.FindChild("FusionSprite").gameObject;
		if(go != null) {
			m_PSpriteFusion = go.GetComponent<PackedSprite>();
		}
		
		// Called last, so any override that the base Awake reaches finds these references already
		// set.
		base.Awake();
	}
	
	protected override void LoadGeneratorData() {
		m_TowerClass = TowerClass.Gen_04;

		// Set fusion sprite
		m_PSpriteFusion.gameObject.active = true;
	}
	

	protected override void SetConditionHigh() {
		m_Animation.CrossFade("high");
		// The index steps 0, 1, 2, 3 from high to die and is shared by base and bars. The fusion
		// sprite shrinks from 3 to 2 to 1 and is hidden on death.
		m_SpriteBase.SetAnimation(0, 0, 0, false);
		m_SpriteFrame.SetAnimation(0, 0, 0, false);
		m_PSpriteFusion.width = 3;
		m_PSpriteFusion.height = 3;
	}
	

	protected override void SetConditionModerate() {
		m_Animation.CrossFade("moderate");
		m_SpriteBase.SetAnimation(1, 1, 0, false);
		m_SpriteFrame.SetAnimation(1, 1, 0, false);
	m_PSpriteFusion.width = 2;
		m_PSpriteFusion.height = 2;
	}
	

	protected override void SetConditionWeak() {
		m_Animation.CrossFade("weak");
		m_SpriteBase.SetAnimation(2, 2, 0, false);
		m_SpriteFrame.SetAnimation(2, 2, 0, false);
		m_PSpriteFusion.width = 1;
		m_PSpriteFusion.height = 1;
	}
	

	protected override void SetConditionDie() {
		m_Animation.CrossFade("die");
		m_SpriteBase.SetAnimation(3, 3, 0, false);
		m_SpriteFrame.SetAnimation(3, 3, 0, false);
		m_PSpriteFusion.gameObject.active = false;
	}

}
