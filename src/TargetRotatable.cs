/*
 * Aims a turret at an enemy in two stepped phases, first yaw about the up axis and then pitch
 * toward the target point, and then keeps it locked on every frame while the owner is shooting.
 * AimAtTarget stores the target and the yaw angle. Update runs yaw steps until m_YawAngle reaches
 * zero, then pitch steps, then FollowTarget. The end of the yaw phase measures the pitch, and the
 * end of the pitch phase starts shooting. The methods are virtual, so a subclass can replace a
 * phase; the yaw-only version skips pitch.
 */
using UnityEngine;

public class TargetRotatable : ITargetBehaviour 
{
	protected WeaponTowerBase 	m_Owner;
	protected Vector3 			m_DefaultTurretDir;
	protected GameObject 		m_TurretObject;
	protected Vector3 			m_TurretDirection;
	protected Vector3 			m_UpAxis;
	protected float 			m_YawAngle;
	protected Vector3 			m_YawAxis;
	protected float 			m_PitchAngle;
	protected Vector3 			m_PitchAxis;
	protected Vector3 			m_TargetPosition;

	/// <summary>
	/// Degrees turned per Update call during the stepped phases.
	/// </summary>
	private readonly float AngleStep = 5f;

	public TargetRotatable(Vector3 defaultTurretDir, Vector3 upAxis)
	{
		m_DefaultTurretDir 	= defaultTurretDir;
		m_UpAxis 			= upAxis;
	}
	public void Initialize(WeaponTowerBase owner)
	{
		m_Owner = owner;
		Transform tr = owner.gameObject.transform.FindChild("Turret");
		if(tr != null)
		{
			m_TurretObject = tr.gameObject;
			m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
		}
		else
		{
			Debug.LogError("TargetRotatable.Initialize() Cannot find 'Turret' child object.");
		}
	}
	public void Update(float deltaTime)
	{
		// The order of the branches keeps the phases apart: pitch waits for yaw to finish, and
		// following waits for both.
		if (m_YawAngle > 0)
		{
			UpdateYaw();
		}
		else if (m_PitchAngle > 0)
		{
			UpdatePitch();
		}
		else if (m_Owner.IsShooting)
		{
			FollowTarget();
		}
	}
	public void AimAtTarget(IEnemy enemy)
	{
		m_TargetPosition = enemy.Position;
		GetYawAngleAxisWorld(m_TargetPosition, out m_YawAngle, out m_YawAxis);
		// With no yaw to turn, the yaw phase ends at once, so that the pitch is measured.
		if (m_YawAngle == 0)
			UpdateYaw();
	}
	protected virtual void FollowTarget()
	{
		IEnemy target = m_Owner.TargetEnemy;
		// Runs every frame while shooting. A target that is null, dead or out of reach is dropped
		// and shooting stops.
		if (target != null && target.IsAlive && m_Owner.IsWithinReach(target.Position))
		{
			Vector3 targetPos = target.Position;
			// Yaw goes first because the pitch is then measured from the turret's direction after
			// that turn.
			FollowTargetYaw(targetPos);
			FollowTargetPitch(targetPos);
		}
		else
		{
			m_Owner.RemoveTarget();
			m_Owner.StopShooting();
		}
	}
	protected virtual void UpdateYaw()
	{
		float localAngleStep = AngleStep;
		// The final step equals the remainder, so the subtraction reaches exactly 0 and the phase
		// change below fires.
		if (m_YawAngle <= AngleStep)
		{ 
			localAngleStep = m_YawAngle;
		}
		m_TurretObject.transform.Rotate(m_YawAxis, localAngleStep, Space.World); // with AngleStep
		m_YawAngle -= localAngleStep;
		if (m_YawAngle == 0)
		{
			// When the target is straight along the turret, the cross product is zero, so the axis
			// and the angle are both zero, and shooting starts at once.
			GetPitchAngleAxisWorld(m_TargetPosition, out m_PitchAngle, out m_PitchAxis);
			if (m_PitchAngle == 0)
				m_Owner.StartShooting();
		}
	}
	protected virtual void UpdatePitch()
	{
		float localAngleStep = AngleStep;
		if (m_PitchAngle <= AngleStep)
		{ 
			localAngleStep = m_PitchAngle;
		}
		m_TurretObject.transform.Rotate(m_PitchAxis, localAngleStep, Space.World); // with AngleStep
		m_PitchAngle -= localAngleStep;
		if (m_PitchAngle == 0)
		{
			m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
			m_Owner.StartShooting();
		}
	}
	protected virtual void FollowTargetYaw(Vector3 target)
	{
		float angle;
		Vector3 axis;
		GetYawAngleAxisWorld(target, out angle, out axis);
		// Applies the whole angle in one frame, so the turret snaps to a moving target.
		m_TurretObject.transform.Rotate(axis, angle, Space.World); // no angle step
	}
	protected virtual void FollowTargetPitch(Vector3 target)
	{
		float angle;
		Vector3 axis;
		GetPitchAngleAxisWorld(target, out angle, out axis);
		m_TurretObject.transform.Rotate(axis, angle, Space.World); // no angle step
	}
	protected virtual void GetYawAngleAxisWorld(Vector3 target, out float angle, out Vector3 axis)
	{
		try
		{
			m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
			Vector3 projectedTargetDir;
			Vector3 projectedTurretDir;
			GetProjectedDirectionsOnSelfFloor(target, out projectedTargetDir, out projectedTurretDir);
			angle = Vector3.Angle(projectedTurretDir, projectedTargetDir);
			if (Vector3.Cross(projectedTurretDir, projectedTargetDir).y >= 0f)
			{
				axis = m_UpAxis;
			}
			else
			{
				axis = m_UpAxis * -1f;
			}
		}
		catch (System.NullReferenceException)
		{
			Debug.LogWarning("TargetRotatable.GetYawAngleAxisWorld() NullReferenceException.");
			angle = 0;
			axis = Vector3.zero;
		}
	}
	protected virtual void GetPitchAngleAxisWorld(Vector3 target, out float angle, out Vector3 axis)
	{
		m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
		Vector3 direction = target - m_TurretObject.transform.position;
		// This is the full 3D angle between the turret and the target, with the rotation axis from
		// their cross product. Example: turret (0,0,1) and direction (0,1,1) give 45° about
		// (-1,0,0).
		angle = Vector3.Angle(m_TurretDirection, direction);
		axis = Vector3.Cross(m_TurretDirection, direction);
		axis.Normalize();
	}
	protected virtual void GetProjectedDirectionsOnSelfFloor(Vector3 target, out Vector3 projectedTargetDirection, out Vector3 projectedTurretDirection)
	{
		// The target here is a world point, so the turret position is subtracted before the up
		// component is removed.
		Vector3 direction = target - m_TurretObject.transform.position;
		projectedTargetDirection = direction - Vector3.Dot(direction, m_UpAxis) * m_UpAxis;
		projectedTurretDirection = m_TurretDirection - Vector3.Dot(m_TurretDirection, m_UpAxis) * m_UpAxis;
	}
}
