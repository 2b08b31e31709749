// Stand-in for HOTween (the tweening library): Tweener, one tween made in the HOTween editor (state only, nothing moves).
namespace Holoville.HOTween {
	public class Tweener {
		public bool enabled = true;

		/// <summary>Set by PlayForward.</summary>
		public bool isPlaying { get; private set; }

		public void PlayForward() {
			isPlaying = true;
		}
	}
}
