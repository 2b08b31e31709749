// Stand-in for the Unity engine: UnityEngine.Screen (a window size the host may set with
// SetResolution; 1024x768 windowed at the start).
namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1024, s_Height = 768;

		public static int width { get { return s_Width; } }

		public static int height { get { return s_Height; } }

		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(1024, 768, false);
		}
	}
}
