// Stand-in for the Unity engine: Rigidbody. It keeps velocity, flags and the forces it is given;
// nothing simulates it (collisions and triggers are sent by the host).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		bool m_Sleeping;

		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }

		/// <summary>Changes the velocity as one physics step of the force would: by force / mass * Time.fixedDeltaTime.</summary>
		public void AddForce(Vector3 force) {
			if (!isKinematic)
				velocity = m_Velocity + force * (Time.fixedDeltaTime / mass);
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

		/// <summary>Changes the angular velocity as one physics step of the torque would, the inertia taken as 1 about each axis.</summary>
		public void AddTorque(Vector3 torque) {
			if (!isKinematic)
				angularVelocity = m_AngularVelocity + torque * Time.fixedDeltaTime;
		}
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }

		/// <summary>A torque given in the body's own axes.</summary>
		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.rotation * torque); }

		/// <summary>A sleeping body is at rest until something wakes it.</summary>
		public void Sleep() {
			m_Velocity = Vector3.zero;
			m_AngularVelocity = Vector3.zero;
			m_Sleeping = true;
		}
		public void WakeUp() { m_Sleeping = false; }
		public bool IsSleeping() { return m_Sleeping; }
	}
}
