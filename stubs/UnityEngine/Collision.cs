// Stand-in for the Unity engine: Collision and ContactPoint, what OnCollisionEnter/Stay/Exit receive.
// The engine here simulates nothing, so the host builds them and sends the message.
namespace UnityEngine
{
	public class Collision
	{
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 impactForceSum { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Collider otherCollider { get; set; }
	}
}
