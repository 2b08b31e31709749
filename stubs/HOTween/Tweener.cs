// Stand-in for HOTween (the tweening library): Tweener, one tween made in the HOTween editor (nothing moves).
namespace Holoville.HOTween {
	public class Tweener {
		public bool enabled = true;

		public void PlayForward() {
		}
	}
}
