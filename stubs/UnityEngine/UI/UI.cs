// Stand-in for the Unity engine's UI module (UnityEngine.UI): the widgets the game sets. Nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Image : MonoBehaviour
	{
		/// <summary>How much of the image shows, 0..1.</summary>
		public float fillAmount = 1f;
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}
}
