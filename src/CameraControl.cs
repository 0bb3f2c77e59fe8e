/*
 * Turns the camera pivot smoothly toward a requested rotation in each LateUpdate and undoes the
 * step when the camera leaves a spherical boundary. InitializeNew finds the pivot and the boundary
 * objects by name and reads the sphere's radius, which LateUpdate depends on. RotatePivot only
 * sets the target. The save hooks do nothing, and saved initialization repeats the new
 * initialization.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour, IGameControl {

	#region private variables
	private bool m_IsInitialized = false;
	private GameObject m_CameraPivot;	// The point where the camera resides
	
	// Boundary
	private Vector3 m_BoundaryOrigin;
	private float m_BoundaryRadius;
	
	// Current, next and previous rotation of the camera
	private Quaternion m_CurrentRotation;
	private Quaternion m_NextRotation;
	private Quaternion m_PreviousRotation;
	#endregion
	
	#region constants
	/// <summary>
	/// Used as a Lerp fraction per second. At 60 fps each frame covers 3/60 = 5% of the remaining
	/// rotation, so the turn slows as it nears the target.
	/// </summary>
	private readonly float RotationSpeed = 3.0f;
	#endregion
	
	#region singleton methods
	private static CameraControl m_Instance = null;
	public static CameraControl GetSingleton()
	{
		if(m_Instance == null) 
		{
			Debug.LogError("CameraControl.GetSingleton() : Cannot get valid instance before initialization is done in Awake() method.");
		}
		return m_Instance;
	}
	#endregion
	
	#region public methods
	public void InitializeNew()
	{
		m_CameraPivot = GameObject.Find("_CameraPivot");
		if(m_CameraPivot == null) {
			Debug.LogError("CameraControl.Start() : CameraPivot object not found.");
		}
		
		GameObject cameraBoundary = GameObject.Find("_CameraBoundary");
		if(cameraBoundary == null) {
			Debug.LogError("CameraControl.Start() : CameraBoundary object not found");
		}
		
		m_BoundaryOrigin = cameraBoundary.transform.position;
		SphereCollider collider = cameraBoundary.GetComponent(typeof(SphereCollider)) as SphereCollider;
		if(collider == null) {
			Debug.LogError("CameraControl.Start() : Boundary's SphereCollider not found");
		}
		// SphereCollider.radius is in the collider's local units and is not scaled by its
		// transform.
		m_BoundaryRadius = collider.radius;
		
		m_NextRotation = m_CameraPivot.transform.rotation;
		m_PreviousRotation = m_CameraPivot.transform.rotation;
		m_IsInitialized = true;
	}
	
	public void InitializeSaved()
	{
		InitializeNew();
	}
	
	public bool IsIntialized()
	{
		return m_IsInitialized;
	}
	
	public void PrepareToSave()
	{
	}
	
	public void PostInitializeSaved()
	{
	}
	#endregion
	
	#region monobehaviour methods
	void Awake () 
	{
		// Each new instance takes over the singleton reference; there is no first-instance check
		// as in the other managers.
		m_Instance = this;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		m_CurrentRotation = m_CameraPivot.transform.rotation;
		
		// If there is a new rotation for the camera
		if(m_NextRotation != m_CurrentRotation) {
			Quaternion newRotation = Quaternion.Lerp(m_CurrentRotation, m_NextRotation, Time.deltaTime * RotationSpeed);
			m_CameraPivot.transform.rotation = newRotation;
		}
		
		// This tests this object's position. When it is outside after the step, the pivot snaps
		// back and the target is dropped, so nothing turns until the next RotatePivot.
		if(IsWithinBoundary() == false) {
			m_CurrentRotation = m_PreviousRotation;
			m_CameraPivot.transform.rotation = m_CurrentRotation;
			m_NextRotation = m_CurrentRotation;
		}
		// This is the rotation read at the start of this frame, before this frame's step, so a
		// rollback next frame returns to it.
		m_PreviousRotation = m_CurrentRotation;
	}
	#endregion
	
	public void RotatePivot(Vector3 axis, float angle)
	{
		// The target is relative to the last rotation read, not to the pending target, so two
		// calls in one frame do not add up and the last one wins. The angle is in degrees.
		m_NextRotation = m_CurrentRotation * Quaternion.AngleAxis(angle, axis);
	}
	
	#region private methods
	private bool IsWithinBoundary()
	{
		float distance = Vector3.Distance(m_BoundaryOrigin, transform.position);
		// The test is strict, so a camera exactly on the sphere's surface counts as outside.
		if(distance < m_BoundaryRadius) {
			return true;
		}
		return false;
	}
	#endregion
}
