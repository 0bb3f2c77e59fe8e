/*
 * Computes a lobbed shot that covers a given distance and rises to a given apex height, and stores
 * it as separate sideways and upward starting velocities, a gravity vector, the elevation and the
 * flight time. Calculate finds the elevation and the launch speed and splits the speed along the
 * start-to-end direction and the supplied up vector. ClearData resets the stored values. A failed
 * Calculate only clears HasValidData and keeps every other stored value, so callers should check
 * HasValidData before reading the rest.
 */
using UnityEngine;

public class ProjectileData
{
	private const float Gravity = 9.806f;

	private Vector3 m_InitVelocityUp 	= Vector3.zero;
	private Vector3 m_InitVelocitySide 	= Vector3.zero;
	private Vector3 m_DirHorizontal 	= Vector3.zero;
	private Vector3 m_Gravity			= Vector3.zero;
	private float 	m_Range				= 0f;
	private float	m_DegElevation		= 0f;
	private float	m_FlightTime		= 0f;
	private bool 	m_HasValidData		= false;

	public float 	Range 	{ get { return m_Range; } }
	public Vector3 	InitUpVelocity { get { return m_InitVelocityUp; } }
	public Vector3 	InitSideVelocity { get { return m_InitVelocitySide; } }
	public float 	ElevationDeg { get { return m_DegElevation; } }
	public Vector3 	HorizontalDir { get { return m_DirHorizontal; } }
	public float 	TimeOfFlight { get { return m_FlightTime; } }
	public bool 	HasValidData { get { return m_HasValidData; } }
	public Vector3 	GravityVec { get { return m_Gravity; } }

	public void Calculate(Vector3 start, Vector3 end, Vector3 upVector, float peak)
	{
		// Straight-line distance, including any height difference between the points; the formulas
		// below use it as the level distance of the arc.
		float range = Vector3.Distance(start, end);
		float radElevation;
		float initVelocity;
		if (CalculateLaunchAngleVelocity(range, peak, out radElevation, out initVelocity))
		{
			m_Range 			= range;
			m_DegElevation 		= radElevation * Mathf.Rad2Deg;
			m_DirHorizontal 	= end - start;
			m_DirHorizontal.Normalize();
			// Example: at 45° and a speed of about 8.86, each component is about 6.26.
			float velocityHorizontal 	= Mathf.Cos(radElevation) * initVelocity;
			float velocityUp 			= Mathf.Sin(radElevation) * initVelocity;
			m_InitVelocitySide 			= m_DirHorizontal * velocityHorizontal;
			m_InitVelocityUp 			= upVector * velocityUp;
			m_Gravity 					= upVector * Gravity;
			m_FlightTime 				= CalculateTimeOfFlight(velocityUp);
			m_HasValidData 				= true;
		}
		else
		{
			Debug.LogWarning("ProjectileData.Calculate() cannot find valid values for range: "+range+", peak: "+peak);
			m_HasValidData = false;
		}
	}
	public void ClearData()
	{
		m_Range 			= 0f;
		m_InitVelocityUp 	= Vector3.zero;
		m_InitVelocitySide 	= Vector3.zero;
		m_DegElevation 		= 0f;
		m_DirHorizontal 	= Vector3.zero;
		m_FlightTime 		= 0f;
		m_HasValidData		= false;
	}

	// returns theta in radian
	// https://en.wikipedia.org/wiki/Trajectory_of_a_projectile#Angle_required_to_hit_coordinate_.28x.2Cy.29
	private float CalculateLaunchAngle(float range, float initialVelocity)
	{
		float nom 		= Gravity * range;
		float denom 	= initialVelocity * initialVelocity;
		float result 	= Mathf.Asin(nom / denom);
		// Stores the half-angle in m_DegElevation as a side effect. Angles of 45° or more are
		// returned as they are, and smaller ones are replaced by 90° minus the angle.
		m_DegElevation 	= result / 2f * Mathf.Rad2Deg;
		if (m_DegElevation >= 45)
		{
			return result / 2f;
		}
		else
		{
			float downElevation = 90f - m_DegElevation;
			return downElevation * Mathf.Deg2Rad;
		}
	}
	private bool CalculateLaunchAngleVelocity(float range, float peak, out float radElevation, out float initVelocity)
	{
		// For a symmetric arc with apex height h over distance R, tan θ = 4h/R. Example: peak 2
		// over range 8 gives atan(1) = 45°. A range and peak of both 0 give 0/0, which is NaN, and
		// the method fails.
		radElevation = Mathf.Atan(4 * peak / range);
		if (!float.IsNaN(radElevation))
		{
			float nom = Gravity * range;
			float denom = Mathf.Sin(2 * radElevation);
			// v = sqrt(g·R / sin 2θ). Example: R = 8 at 45° gives sqrt(78.45) ≈ 8.86. A negative
			// peak makes sin 2θ negative, so the square root is NaN and the method returns false.
			initVelocity = Mathf.Sqrt(nom / denom);
			if (float.IsNaN(initVelocity))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		else
		{
			initVelocity = 0f;
			return false;
		}
	}
	private float CalculateTimeOfFlight(float initUpVelocity)
	{
		// The time to return to launch height is 2·vy/g. Example: with vy ≈ 6.26, this gives about
		// 1.28 s.
		return (2 * initUpVelocity) / Gravity;
	}
}
