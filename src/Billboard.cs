using UnityEngine;

public class Billboard : MonoBehaviour {
	private Camera m_Camera;

	// Use this for initialization
	void Start () {
		m_Camera = Camera.mainCamera;
	}
	
	// Update is called once per frame
	void Update () {
		// Rotates the object to face the same way as the camera, using the camera's up, so it
		// stays flat to the view.
		transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
		                 m_Camera.transform.rotation * Vector3.up);
	}
}
