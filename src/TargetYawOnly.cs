using UnityEngine;

public class TargetYawOnly : TargetRotatable 
{
	public TargetYawOnly(Vector3 defaultTurretDir, Vector3 upAxis) : base(defaultTurretDir, upAxis)
	{
	}
	/// <summary>
	/// Replaces the pitch phase: when the yaw ends, pitch is skipped and firing starts at once.
	/// </summary>
	protected override void UpdatePitch()
	{
		// overwrite the pitch function, and directly shoot
		m_PitchAngle = 0;
		m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
		m_Owner.StartShooting();
	}
	protected override void FollowTargetPitch(Vector3 target)
	{
		// do nothing
	}
}
