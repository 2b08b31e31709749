// Stand-in for the Unity engine: Camera, a pinhole camera at its transform looking along its forward
// axis, with a vertical field of view over Screen.width x Screen.height. It renders nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		/// <summary>The first enabled camera tagged "MainCamera" on an active GameObject.</summary>
		public static Camera main {
			get {
				foreach (Camera camera in (Camera[])FindObjectsOfType(typeof(Camera))) {
					if (camera.enabled && camera.CompareTag("MainCamera"))
						return camera;
				}
				return null;
			}
		}

		// Pixels per world unit at a distance of one unit in front of the camera.
		float FocalLength { get { return Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		/// <summary>Screen pixels (origin bottom left) and, as z, the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = FocalLength;
			return new Vector3(Screen.width * 0.5f + local.x * f / local.z, Screen.height * 0.5f + local.y * f / local.z, local.z);
		}

		/// <summary>The world point at the screen pixel, position.z units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float f = FocalLength;
			Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * position.z / f, (position.y - Screen.height * 0.5f) * position.z / f, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>The ray from the near plane through the screen pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}
}
