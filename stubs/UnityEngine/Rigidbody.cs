// Stand-in for the Unity engine: Rigidbody. It keeps velocity, flags and the forces it is given;
// nothing simulates it (collisions and triggers are sent by the host).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;

		public Vector3 velocity { get; set; }
		Vector3 angularVelocity;

		/// <summary>Changes the velocity as one physics step of the force would: by force * Time.fixedDeltaTime, the mass taken as 1.</summary>
		public void AddForce(Vector3 force) {
			if (!isKinematic)
				velocity = velocity + force * Time.fixedDeltaTime;
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

		/// <summary>Changes the angular velocity as one physics step of the torque would, the inertia taken as 1 about each axis.</summary>
		public void AddTorque(Vector3 torque) {
			if (!isKinematic)
				angularVelocity = angularVelocity + torque * Time.fixedDeltaTime;
		}
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }

		/// <summary>A torque given in the body's own axes.</summary>
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.rotation * torque); }

		/// <summary>A sleeping body is at rest until something wakes it.</summary>
		public void Sleep() {
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}
		public void WakeUp() { }
	}
}
