/*
 * Turns a tower's turret about its up axis toward an enemy's next waypoint so that a lobbed
 * projectile can be fired, and leaves elevation to the ProjectileData. AimAtTarget asks the owner
 * for ProjectileData from the fire point to the waypoint and measures the yaw from the data's
 * horizontal direction. Each Update then turns the turret by at most AngleStep degrees until that
 * angle is used up, and then calls StartShooting. Initialize must run first, because later calls
 * use the Turret and FirePoint children it finds.
 */
using UnityEngine;

public class TargetProjectable : ITargetBehaviour
{
	private WeaponTowerBase m_Owner;
	private ProjectileData 	m_ProjectileData;
	private float 			m_YawAngle;
	private Vector3 		m_YawAxis 			= Vector3.zero;
	private GameObject 		m_TurretObject;
	private Vector3 		m_TurretDirection;
	private Vector3 		m_DefaultTurretDir;
	private Vector3 		m_UpAxis;
	private GameObject 		m_FirePoint;

	/// <summary>
	/// Degrees turned per Update call, whatever the deltaTime.
	/// </summary>
	private readonly float AngleStep = 5f;

	public TargetProjectable(Vector3 defaultTurretDirection, Vector3 upAxis)
	{
		m_DefaultTurretDir 	= defaultTurretDirection;
		m_UpAxis 			= upAxis;
	}
	public void Initialize(WeaponTowerBase owner)
	{
		m_Owner = owner;
		// turret
		Transform tr = m_Owner.gameObject.transform.FindChild("Turret");
		if(tr != null)
		{
			m_TurretObject = tr.gameObject;
			m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
		}
		else
		{
			Debug.LogError("TargetProjectable.Initialize() Cannot find 'Turret' child object.");
		}
		// fire point
		tr = m_Owner.gameObject.transform.FindChild("FirePoint");
		if (tr != null)
		{
			m_FirePoint = tr.gameObject;
		}
		else
		{
			Debug.LogError("TargetProjectable.Initialize() Cannot find 'FirePoint' child object.");
		}
	}
	public void Update(float deltaTime)
	{
		if (m_YawAngle > 0)
		{
			UpdateYaw();
		}
	}
	public void AimAtTarget(IEnemy enemy)
	{
		Vector3 startPoint = m_FirePoint.transform.position;
		Vector3 endPoint = enemy.NextWaypoint;
		m_Owner.StartShooting();
		// calculate the yaw angle and find the projectile data
		m_ProjectileData = m_Owner.GetProjectileData(startPoint, endPoint);
		// HorizontalDir is already a direction, so this projection does not subtract the turret
		// position as the point-based version does.
		GetYawAngleAxisWorld(m_ProjectileData.HorizontalDir, out m_YawAngle, out m_YawAxis);
	}
	private void UpdateYaw()
	{
		float localAngleStep = AngleStep;
		// The last step equals the remainder, so the subtraction lands on exactly 0. Example: 12°
		// turns as 5, 5, then 2.
		if (m_YawAngle <= AngleStep)
		{ 
			localAngleStep = m_YawAngle;
		}
		m_TurretObject.transform.Rotate(m_YawAxis, localAngleStep, Space.World); // with AngleStep
		m_YawAngle -= localAngleStep;
		if (m_YawAngle == 0)
		{
			m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
			m_Owner.StartShooting();
		}
	}
	private void GetYawAngleAxisWorld(Vector3 direction, out float angle, out Vector3 axis)
	{
		try
		{
			m_TurretDirection = m_TurretObject.transform.rotation * m_DefaultTurretDir;
			Vector3 projectedDir;
			Vector3 projectedTurretDir;
			GetProjectedDirectionsOnSelfFloor(direction, out projectedDir, out projectedTurretDir);
			angle = Vector3.Angle(projectedTurretDir, projectedDir);
			// The sign of the cross product's world y picks the turning direction. Vector3.Angle
			// is never negative, so it is always applied as a positive step about m_UpAxis or
			// about its opposite.
			if (Vector3.Cross(projectedTurretDir, projectedDir).y >= 0f)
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
			Debug.LogWarning("TargetProjectable.GetYawAngleAxisWorld() NullReferenceException.");
			// A zero angle means Update never turns the turret.
			angle = 0;
			axis = Vector3.zero;
		}
	}
	private void GetProjectedDirectionsOnSelfFloor(Vector3 targetDirection, out Vector3 projectedTargetDirection, out Vector3 projectedTurretDirection)
	{
		// For a unit-length up axis, this removes each vector's component along m_UpAxis, so the
		// angle is measured in the turret's floor plane.
		projectedTargetDirection = targetDirection - Vector3.Dot(targetDirection, m_UpAxis) * m_UpAxis;
		projectedTurretDirection = m_TurretDirection - Vector3.Dot(m_TurretDirection, m_UpAxis) * m_UpAxis;
	}
}
