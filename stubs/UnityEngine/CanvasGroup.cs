// Stand-in for the Unity engine: CanvasGroup, the opacity of a UI subtree. Nothing is drawn.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
