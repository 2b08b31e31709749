// Stand-in for the Unity engine: Physics. There is no simulation; a raycast tests the world bounds
// of the enabled colliders on active GameObjects and reports the nearest hit.
namespace UnityEngine
{
	public static class Physics
	{
		// Every layer but "Ignore Raycast" (2).
		const int DefaultRaycastLayers = ~(1 << 2);

		static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in (Collider[])Object.FindObjectsOfType(typeof(Collider))) {
				if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				float distance;
				Vector3 normal;
				if (!collider.bounds.IntersectRay(ray, out distance, out normal) || distance > maxDistance)
					continue;
				if (found && distance >= hitInfo.m_Distance)
					continue;
				found = true;
				hitInfo.m_Collider = collider;
				hitInfo.m_Distance = distance;
				hitInfo.m_Point = ray.GetPoint(distance);
				hitInfo.m_Normal = normal;
			}
			return found;
		}
	}
}
