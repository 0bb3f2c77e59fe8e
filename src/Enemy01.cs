/*
 * Builds one enemy type on top of EnemyBase. Initialize stores class id 0 and height 1.5 and may
 * lift the offset. It then runs the base setup, finds the Animation and starts the looping walk,
 * and deactivation hands the object back to EnemyControl under id 0.
 */
using UnityEngine;

public class Enemy01 : EnemyBase
{
    readonly int ClassId = 0;
    readonly float OffsetY = 1.5f;

    public Enemy01() { }

    public override void Initialize(System.Collections.Generic.List<Vector3> path, Vector2 offset, bool hasCollectable, int pathIndex, bool changeOffset) 
    {
        m_ClassId = ClassId;
        m_OffsetY = OffsetY;
        // With changeOffset, an offset of (2, 0) reaches the base as (2, 1.5); without it the
        // offset passes through unchanged.
        if (changeOffset)
            offset = new Vector2(offset.x, offset.y + OffsetY);
        base.Initialize(path, offset, hasCollectable, pathIndex, changeOffset);

        // Looked up before FadetoAnimWalk, which needs it; if none is found, all three animation
        // methods below do nothing.
        m_Animation = this.gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
        this.FadetoAnimWalk();
    }

    public override void DamageEnemy(float damage, FireClass fire_class)
    {
        base.DamageEnemy(damage, fire_class);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void DeactivateEnemy()
    {
        base.DeactivateEnemy();
        // Runs after the base deactivation and uses the same id 0 that Initialize stored in
        // m_ClassId.
        EnemyControl.GetSingleton().DeactivateEnemy(this.gameObject, ClassId);
    }

    protected override void FadetoAnimWalk()
    {
        if (m_Animation)
        {
            m_Animation.wrapMode = WrapMode.Loop;
            m_Animation.CrossFade("walk");
        }
    }

    protected override void FadetoAnimAttack()
    {
        if (m_Animation)
        {
            m_Animation.wrapMode = WrapMode.Loop;
            // This type's attack clip is named attack_1, not attack.
            m_Animation.CrossFade("attack_1");
        }
    }

    protected override void StopAnim()
    {
        if (m_Animation)
        {
            m_Animation.Stop();
        }
    }
}
