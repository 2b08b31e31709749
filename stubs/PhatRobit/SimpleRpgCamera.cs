// Stand-in for PhatRobit's Simple RPG Camera: a camera that follows a target from an offset, looking at it.
using UnityEngine;

namespace PhatRobit {
	public class SimpleRpgCamera : MonoBehaviour {
		public Transform target;
		public Vector3 targetOffset;

		/// <summary>Puts the camera at the target's position plus targetOffset, looking at the target.</summary>
		public void MoveToTarget() {
			if (target == null) return;
			transform.position = target.position + targetOffset;
			transform.LookAt(target);
		}

		/// <summary>While enabled the camera keeps following the target.</summary>
		void LateUpdate() {
			MoveToTarget();
		}
	}
}
