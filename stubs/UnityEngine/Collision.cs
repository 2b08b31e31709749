// Stand-in for the Unity engine: Collision and ContactPoint, what OnCollisionEnter/Stay/Exit receive.
// The engine here simulates nothing, so the host builds them and sends the message.
namespace UnityEngine
{
	public class Collision
	{
		public ContactPoint[] contacts { get; set; }
		public Vector3 impactForceSum { get; set; }
		public Vector3 relativeVelocity { get; set; }
		/// <summary>The other collider that was hit.</summary>
		public Collider collider { get; set; }
		public Rigidbody rigidbody { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public Collision() { contacts = new ContactPoint[0]; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}
}
