// Stand-in for the Unity engine: RaycastHit (what Physics.Raycast hit) and RaycastHit2D (declared, never filled).
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	public struct RaycastHit2D
	{
	}
}
