// Stand-in for the Unity engine: Collider and its box and sphere shapes. They only give world
// bounds (for Physics.Raycast); contacts and triggers are sent by the host.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The world axis-aligned box around the collider.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		// A plain collider is taken as a unit box scaled by the transform.
		internal virtual Bounds WorldBounds() { return WorldBox(Vector3.zero, Vector3.one); }

		/// <summary>The box of the given local centre and size, turned and scaled by the transform, enclosed in a world axis-aligned box.</summary>
		internal Bounds WorldBox(Vector3 localCenter, Vector3 localSize) {
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Quaternion rotation = t.rotation;
			Vector3 center = t.position + rotation * Vector3.Scale(localCenter, scale);
			Vector3 half = Vector3.Scale(localSize, scale) * 0.5f;
			// The extents of a turned box are the absolute sums of its turned half axes.
			Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
			Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
			Vector3 az = rotation * new Vector3(0f, 0f, half.z);
			Vector3 extents = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(center, extents * 2f);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() { return WorldBox(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Bounds WorldBounds() {
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			float worldRadius = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			Vector3 worldCenter = t.position + t.rotation * Vector3.Scale(center, scale);
			return new Bounds(worldCenter, Vector3.one * (worldRadius * 2f));
		}
	}
}
