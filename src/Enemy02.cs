/*
 * Builds one enemy type on top of EnemyBase. Initialize stores class id 1 and height 0.8,
 * optionally lifts the offset, runs the base setup, then finds the Animation and starts walking.
 * Deactivation reports the object to EnemyControl under id 1.
 */
using UnityEngine;

public class Enemy02 : EnemyBase
{
    readonly int ClassId = 1;
    readonly float OffsetY = 0.8f;

    public Enemy02() { }

    public override void Initialize(System.Collections.Generic.List<Vector3> path, Vector2 offset, bool hasCollectable, int pathIndex, bool changeOffset)
    {
        m_ClassId = ClassId;
        m_OffsetY = OffsetY;
        // With changeOffset, an offset of (2, 0) becomes (2, 0.8) before the base sees it;
        // otherwise it is unchanged.
        if (changeOffset)
            offset = new Vector2(offset.x, offset.y + OffsetY);
        base.Initialize(path, offset, hasCollectable, pathIndex, changeOffset);

        // Must come before FadetoAnimWalk, which reads it; a missing Animation leaves it null and
        // the animation methods skip their work.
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
        // Called after the base deactivation, with the same id 1 stored in m_ClassId.
        EnemyControl.GetSingleton().DeactivateEnemy(this.gameObject, ClassId);
    }

    protected override void FadetoAnimWalk()
    {
        if (m_Animation)
        {
            // Loop is set before each cross-fade so the chosen clip keeps repeating.
            m_Animation.wrapMode = WrapMode.Loop;
            m_Animation.CrossFade("walk");
        }
    }

    protected override void FadetoAnimAttack()
    {
        if (m_Animation)
        {
            m_Animation.wrapMode = WrapMode.Loop;
            m_Animation.CrossFade("attack");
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
