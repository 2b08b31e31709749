// Stand-in for the Unity engine: UnityEngine.Input, KeyCode and Touch. Input reads what the host
// set (EngineHost) as it stood at the start of this frame; the Down/Up edges compare it with the
// previous frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_HostKeys = new HashSet<KeyCode>();
		internal static readonly bool[] s_HostMouse = new bool[3];
		internal static Vector3 s_HostMousePosition;
		internal static readonly Dictionary<string, float> s_HostAxes = new Dictionary<string, float>();
		internal static Touch[] s_HostTouches = new Touch[0];

		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
		static readonly bool[] s_Mouse = new bool[3];
		static readonly bool[] s_PrevMouse = new bool[3];
		static Vector3 s_MousePosition;
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];

		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_PrevKeys.Contains(key); }

		public static bool GetMouseButton(int button) { return s_Mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return s_Mouse[button] && !s_PrevMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_Mouse[button] && s_PrevMouse[button]; }

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static float GetAxis(string axisName)
		{
			float v;
			// An axis name the host has not set gives 0 in this stub, unlike Unity, which throws
			// an ArgumentException for an axis that is not set up; the value is also returned
			// exactly as the host set it, with none of the sensitivity or gravity smoothing Unity
			// applies to key-driven axes.
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static int touchCount { get { return s_Touches.Length; } }

		internal static void BeginFrame()
		{
			HashSet<KeyCode> prev = s_PrevKeys;
			s_PrevKeys = s_Keys;
			prev.Clear();
			prev.UnionWith(s_HostKeys);
			s_Keys = prev;
			for (int i = 0; i < 3; i++) {
				s_PrevMouse[i] = s_Mouse[i];
				s_Mouse[i] = s_HostMouse[i];
			}
			s_MousePosition = s_HostMousePosition;
			s_Axes.Clear();
			foreach (KeyValuePair<string, float> a in s_HostAxes) s_Axes[a.Key] = a.Value;
			s_Touches = s_HostTouches;
		}

		internal static void Reset()
		{
			s_HostKeys.Clear();
			s_Keys.Clear();
			s_PrevKeys.Clear();
			for (int i = 0; i < 3; i++) s_HostMouse[i] = s_Mouse[i] = s_PrevMouse[i] = false;
			s_HostMousePosition = s_MousePosition = new Vector3(0f, 0f, 0f);
			s_HostAxes.Clear();
			s_Axes.Clear();
			s_HostTouches = s_Touches = new Touch[0];
		}
	}

	/// <summary>
	/// Only the position is kept in this stub, unlike Unity's Touch, which also carries the finger
	/// id, phase, delta position and tap count.
	/// </summary>
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	/// <summary>The keys the code names, with Unity's values.</summary>
	public enum KeyCode
	{
		Return = 13,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		A = 97,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		H = 104,
		I = 105,
		J = 106,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}
}
