// Stand-in for the Unity engine: Bounds, an axis-aligned box in world space.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } }
		public Vector3 extents { get { return m_Extents; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public bool Contains(Vector3 point) {
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds bounds) {
			Vector3 lo = min, hi = max, olo = bounds.min, ohi = bounds.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		/// <summary>Where the ray enters the box (slab test): distance along the ray and the face's normal.</summary>
		internal bool IntersectRay(Ray ray, out float distance, out Vector3 normal) {
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int nearAxis = 0;
			float nearSign = 0f;
			distance = 0f;
			normal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++) {
				if (Math.Abs(d[axis]) < 1e-12f) {
					if (o[axis] < lo[axis] || o[axis] > hi[axis])
						return false;
					continue;
				}
				float t1 = (lo[axis] - o[axis]) / d[axis];
				float t2 = (hi[axis] - o[axis]) / d[axis];
				// Entering through the low face means facing -axis, through the high face +axis.
				float sign = -1f;
				if (t1 > t2) {
					float swap = t1; t1 = t2; t2 = swap;
					sign = 1f;
				}
				if (t1 > tNear) { tNear = t1; nearAxis = axis; nearSign = sign; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar || tFar < 0f)
					return false;
			}
			// A ray that starts inside the box does not hit it.
			if (tNear < 0f)
				return false;
			distance = tNear;
			Vector3 n = Vector3.zero;
			n[nearAxis] = nearSign;
			normal = n;
			return true;
		}
	}
}
