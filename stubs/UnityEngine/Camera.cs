// Stand-in for the Unity engine's Camera: the MainCamera lookup and the real screen<->world projection
// (perspective or orthographic, looking along the transform's +Z, screen origin bottom-left).
using System;

namespace UnityEngine
{
	public class Camera : Component
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		/// <summary>The camera on the first active live object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.AllGameObjects())
				{
					if (!go.active || go.tag != "MainCamera")
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null)
						return cam;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = position.x / Screen.width * 2f - 1f;
			float ny = position.y / Screen.height * 2f - 1f;
			Quaternion rot = transform.rotation;
			Vector3 pos = transform.position;
			if (orthographic)
			{
				Vector3 local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
				return new Ray(pos + rot * local, rot * Vector3.forward);
			}
			Vector3 dir = new Vector3(nx * TanHalfFov * aspect, ny * TanHalfFov, 1f);
			return new Ray(pos + rot * (dir * nearClipPlane), rot * dir);
		}

		/// <summary>Screen pixels (x, y) and the depth along the camera's forward axis (z).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx, ny;
			if (orthographic)
			{
				nx = local.x / (orthographicSize * aspect);
				ny = local.y / orthographicSize;
			}
			else
			{
				nx = local.x / (local.z * TanHalfFov * aspect);
				ny = local.y / (local.z * TanHalfFov);
			}
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
