// Stand-in for the Unity engine: CharacterController. Move shifts the transform; there is no collision.
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		// Bounds of Unity's default capsule: radius 0.5, height 2.
		internal override Bounds WorldBounds() { return WorldBox(Vector3.zero, new Vector3(1f, 2f, 1f)); }

		public void Move(Vector3 motion) { transform.position = transform.position + motion; }
	}
}
