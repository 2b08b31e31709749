// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUISkin,
// GUIContent) and Gizmos. Nothing is drawn; a button reports a press the host queued for it.
namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>Drawing order of the calling script's OnGUI (lower is drawn on top).</summary>
		public static int depth { get; set; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }

		/// <summary>True when the host queued a press of the button with this text.</summary>
		public static bool Button(Rect position, string text) { return Engine.s_GuiPresses.Remove(text); }

		/// <summary>True when the host queued a press of the button named after this image.</summary>
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Engine.s_GuiPresses.Remove(image != null ? image.name : ""); }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public class GUIContent
	{
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
