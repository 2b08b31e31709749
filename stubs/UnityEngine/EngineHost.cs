// Stand-in for the Unity engine: the stand-in's own host API (not Unity's). A host or a test
// registers scenes, sets the input, steps frames, presses GUI buttons and reads the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly string s_DefaultDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
		static string s_PersistentDataPath = s_DefaultDataPath;

		/// <summary>Every logged message (Debug.Log/LogWarning/LogError, exceptions as text), in order.</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Every Debug.LogError message and every logged exception (including those thrown by game callbacks).</summary>
		public static readonly List<string> Errors = new List<string>();

		/// <summary>Every address given to Application.OpenURL.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		/// <summary>Application.persistentDataPath. Setting it makes PlayerPrefs read their file again on next use.</summary>
		public static string PersistentDataPath
		{
			get { return s_PersistentDataPath; }
			set {
				s_PersistentDataPath = value;
				PlayerPrefs.Drop();
			}
		}

		/// <summary>
		/// Destroys every object at once without callbacks and forgets the registered scenes, pending
		/// loads and destroys, coroutines, time (0, timeScale 1), input, queued GUI presses, the
		/// PlayerPrefs in memory (unsaved values are lost), the logs, OpenedUrls, the screen size
		/// (1024x768) and the data path (back to the default temp folder).
		/// </summary>
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			s_PersistentDataPath = s_DefaultDataPath;
			PlayerPrefs.Drop();
			lock (Log) {
				Log.Clear();
				Errors.Clear();
			}
			lock (OpenedUrls) OpenedUrls.Clear();
			UnityEngine.Analytics.Analytics.CustomEvents.Clear();
			UnityEngine.Advertisements.Advertisement.Shown.Clear();
			AudioListener.volume = 1f;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
		}

		/// <summary>
		/// Registers a scene: loading it (Application.LoadLevel...) runs build, which creates the
		/// scene's objects. The level index is the order of registration (from 0).
		/// </summary>
		public static void RegisterScene(string name, Action build)
		{
			Engine.RegisterScene(name, build);
		}

		/// <summary>One frame of deltaTime unscaled seconds (Time.deltaTime is it times Time.timeScale).</summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			Engine.Step(deltaTime);
		}

		/// <summary>Steps frames of deltaTime until at least seconds of unscaled time have passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++) Engine.Step(deltaTime);
		}

		// ---- input: what the host sets holds from the next frame on, until changed ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) Input.s_HostKeys.Add(key);
			else Input.s_HostKeys.Remove(key);
		}

		/// <summary>Button 0 left, 1 right, 2 middle.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			Input.s_HostMouse[button] = down;
		}

		public static Vector3 MousePosition
		{
			get { return Input.s_HostMousePosition; }
			set { Input.s_HostMousePosition = value; }
		}

		public static void SetAxis(string axisName, float value)
		{
			Input.s_HostAxes[axisName] = value;
		}

		/// <summary>The touches on the screen from the next frame on (none: no arguments).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			Input.s_HostTouches = touches;
		}

		// ---- immediate-mode GUI ----

		/// <summary>Queues a press of the GUI button with this text; it holds for the OnGUI pass of the next Step only.</summary>
		public static void PressGuiButton(string text)
		{
			Engine.s_GuiPresses.Add(text);
		}

		internal static void Write(string text, bool error)
		{
			lock (Log) {
				Log.Add(text);
				if (error) Errors.Add(text);
			}
			if (error) Console.Error.WriteLine(text);
			else Console.Out.WriteLine(text);
		}
	}
}
