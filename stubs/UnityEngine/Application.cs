// Stand-in for the Unity engine: UnityEngine.Application (data path, scene loading through the
// scenes the host registered, quit, OpenURL) and the engine's scene loader.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>EngineHost.PersistentDataPath; the folder is created when asked for.</summary>
		public static string persistentDataPath
		{
			get {
				string path = EngineHost.PersistentDataPath;
				System.IO.Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool isEditor { get { return false; } }

		/// <summary>The name of the last scene loaded without LoadLevelAdditive ("" before any).</summary>
		public static string loadedLevelName { get { return Engine.s_LoadedLevelName; } }

		/// <summary>Loads the scene at the end of this frame (of the next Step when called between frames).</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }

		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, false); }

		/// <summary>Loads the scene at the second frame end from now (progress 0.9 after the first); null for a scene that is not registered.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, false, true); }

		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.SceneIndex(levelName) >= 0; }

		public static float GetStreamProgressForLevel(string levelName) { return Engine.SceneIndex(levelName) >= 0 ? 1f : 0f; }

		/// <summary>OnApplicationQuit goes out at the end of the frame.</summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.RequestQuit();
		}

		public static void OpenURL(string url)
		{
			lock (EngineHost.OpenedUrls) EngineHost.OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void CaptureScreenshot(string filename, int superSize)
		{
			Debug.Log("CaptureScreenshot: " + filename);
		}
	}

	internal static partial class Engine
	{
		sealed class PendingLoad
		{
			public int index;
			public bool additive;
			public AsyncOperation op;
			public int frameEnds;
		}

		static readonly List<string> s_SceneNames = new List<string>();
		static readonly List<Action> s_SceneBuilds = new List<Action>();
		static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
		internal static string s_LoadedLevelName = "";

		internal static void RegisterScene(string name, Action build)
		{
			int i = SceneIndex(name);
			if (i >= 0) {
				s_SceneBuilds[i] = build;
				return;
			}
			s_SceneNames.Add(name);
			s_SceneBuilds.Add(build);
		}

		internal static int SceneIndex(string name)
		{
			return s_SceneNames.IndexOf(name);
		}

		internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
		{
			int index = SceneIndex(name);
			if (index < 0) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
				return null;
			}
			PendingLoad load = new PendingLoad();
			load.index = index;
			load.additive = additive;
			load.frameEnds = async ? 2 : 1;
			if (async) load.op = new AsyncOperation();
			s_PendingLoads.Add(load);
			return load.op;
		}

		/// <summary>End of frame: runs the loads that are due, in the order they were asked for.</summary>
		static void ProcessLoads()
		{
			if (s_PendingLoads.Count == 0) return;
			List<PendingLoad> due = new List<PendingLoad>();
			for (int i = 0; i < s_PendingLoads.Count; i++) {
				PendingLoad l = s_PendingLoads[i];
				if (--l.frameEnds <= 0) due.Add(l);
				else if (l.op != null) l.op.m_Progress = 0.9f;
			}
			s_PendingLoads.RemoveAll(delegate (PendingLoad l) { return due.Contains(l); });
			for (int i = 0; i < due.Count; i++) Load(due[i]);
		}

		static void Load(PendingLoad l)
		{
			if (!l.additive) {
				GameObject[] all = s_GameObjects.ToArray();
				for (int i = 0; i < all.Length; i++) {
					GameObject go = all[i];
					if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go, true);
				}
				Compact();
				s_LoadedLevelName = s_SceneNames[l.index];
			}
			try {
				s_SceneBuilds[l.index]();
			} catch (Exception e) {
				Debug.LogException(e);
			}
			if (l.op != null) {
				l.op.m_Progress = 1f;
				l.op.m_IsDone = true;
			}
			if (!l.additive) SendToAll("OnLevelWasLoaded", l.index, true);
		}

		static void ResetScenes()
		{
			s_SceneNames.Clear();
			s_SceneBuilds.Clear();
			s_PendingLoads.Clear();
			s_LoadedLevelName = "";
		}
	}
}
