// Stand-in for the Unity engine: the engine's inside (live objects, life cycle, messages, the frame
// loop, deferred destroys). Hosts use EngineHost; nothing outside the stand-in calls this.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Engine
	{
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Component> s_StepComponents = new List<Component>();
		static readonly Dictionary<Type, bool> s_OverridesStep = new Dictionary<Type, bool>();
		static bool s_Dirty;

		struct PendingDestroy
		{
			public Object obj;
			public float time;
		}

		static List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();

		internal static readonly List<string> s_GuiPresses = new List<string>();
		static bool s_QuitPending;

		// ---- registration ----

		internal static void RegisterGameObject(GameObject go)
		{
			go.m_Registered = true;
			s_GameObjects.Add(go);
			for (int i = 0; i < go.m_Components.Count; i++) RegisterComponent(go.m_Components[i]);
		}

		static void Link(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			Transform t = c as Transform;
			if (t != null && go.m_Transform == null) go.m_Transform = t;
		}

		static void RegisterComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				ScriptInfo info = mb.EngineInfo;
				mb.m_Update = MakeAction(mb, info.update);
				mb.m_LateUpdate = MakeAction(mb, info.lateUpdate);
				mb.m_FixedUpdate = MakeAction(mb, info.fixedUpdate);
				mb.m_OnGUI = MakeAction(mb, info.onGUI);
				s_Behaviours.Add(mb);
				return;
			}
			Type type = c.GetType();
			bool overrides;
			if (!s_OverridesStep.TryGetValue(type, out overrides)) {
				MethodInfo m = type.GetMethod("EngineStep", BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(float) }, null);
				overrides = m != null && m.DeclaringType != typeof(Component);
				s_OverridesStep[type] = overrides;
			}
			if (overrides) s_StepComponents.Add(c);
		}

		/// <summary>AddComponent: attaches, and on an active object sends Awake and OnEnable at once.</summary>
		internal static void AttachComponent(GameObject go, Component c)
		{
			Link(go, c);
			if (!go.m_Registered) return;
			RegisterComponent(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && go.activeInHierarchy) ActivateBehaviour(mb);
		}

		static Action MakeAction(MonoBehaviour mb, MethodInfo m)
		{
			if (m == null) return null;
			if (m.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
			return delegate { Call(mb, m); };
		}

		// ---- life cycle ----

		static void Call(MonoBehaviour mb, MethodInfo m)
		{
			if (m != null) Invoke(mb, m, null, false);
		}

		static void Run(Action a)
		{
			try {
				a();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		static void ActivateBehaviour(MonoBehaviour mb)
		{
			ScriptInfo info = mb.EngineInfo;
			if (!mb.m_Awoken) {
				mb.m_Awoken = true;
				Call(mb, info.awake);
			}
			if (mb.m_Enabled && !mb.m_OnEnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) {
				mb.m_OnEnableSent = true;
				Call(mb, info.onEnable);
			}
		}

		static void SendOnDisable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnableSent) return;
			mb.m_OnEnableSent = false;
			Call(mb, mb.EngineInfo.onDisable);
		}

		static void DeactivateBehaviour(MonoBehaviour mb)
		{
			SendOnDisable(mb);
			StopAllCoroutines(mb);
		}

		/// <summary>Behaviour.enabled changed on an active object.</summary>
		internal static void EnableChanged(MonoBehaviour mb)
		{
			if (!mb.m_GameObject.m_Registered) return;
			if (mb.m_Enabled) ActivateBehaviour(mb);
			else SendOnDisable(mb);
		}

		internal static void ActivateScripts(GameObject go)
		{
			List<Component> comps = go.m_Components;
			int count = comps.Count;
			for (int j = 0; j < count && j < comps.Count; j++) {
				MonoBehaviour mb = comps[j] as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && go.activeInHierarchy) ActivateBehaviour(mb);
			}
		}

		static void CollectSubtree(Transform t, List<GameObject> nodes)
		{
			nodes.Add(t.m_GameObject);
			for (int i = 0; i < t.m_Children.Count; i++) CollectSubtree(t.m_Children[i], nodes);
		}

		/// <summary>
		/// Runs a change of active flags or parent, then sends Awake/OnEnable to the scripts of the
		/// objects that became active in hierarchy and OnDisable to those that stopped being so
		/// (whose coroutines stop).
		/// </summary>
		internal static void ChangeActivity(GameObject root, Action mutate)
		{
			if (!root.m_Registered) {
				mutate();
				return;
			}
			List<GameObject> nodes = new List<GameObject>();
			CollectSubtree(root.m_Transform, nodes);
			bool[] before = new bool[nodes.Count];
			for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].activeInHierarchy;
			mutate();
			for (int i = 0; i < nodes.Count; i++) {
				GameObject go = nodes[i];
				if (go.m_Destroyed) continue;
				bool after = go.activeInHierarchy;
				if (after == before[i]) continue;
				if (after) ActivateScripts(go);
				else {
					List<Component> comps = go.m_Components;
					int count = comps.Count;
					for (int j = 0; j < count && j < comps.Count; j++) {
						MonoBehaviour mb = comps[j] as MonoBehaviour;
						if (mb != null && !mb.m_Destroyed) DeactivateBehaviour(mb);
					}
				}
			}
		}

		// ---- finding ----

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			for (int i = 0; i < s_GameObjects.Count; i++) {
				GameObject go = s_GameObjects[i];
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				List<Component> comps = go.m_Components;
				for (int j = 0; j < comps.Count; j++) {
					if (!comps[j].m_Destroyed && type.IsInstanceOfType(comps[j])) found.Add(comps[j]);
				}
				if (firstOnly && found.Count > 0) break;
			}
			return found;
		}

		// ---- messages ----

		static void Invoke(MonoBehaviour mb, MethodInfo m, object value, bool hasValue)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				if (!hasValue) {
					Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + "\nCalling function " + m.Name + " with no parameters but the function requires 1.");
					return;
				}
				if (!ScriptInfo.Accepts(ps[0].ParameterType, value)) {
					Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + "\nCalling function " + m.Name + " with the wrong type of parameter.");
					return;
				}
				args = new object[] { value };
			}
			object result;
			try {
				result = m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !mb.m_Destroyed) StartCoroutine(mb, routine);
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			int received = 0;
			if (!go.m_Destroyed && go.activeInHierarchy) {
				List<Component> comps = go.m_Components;
				int count = comps.Count;
				for (int i = 0; i < count && i < comps.Count; i++) {
					MonoBehaviour mb = comps[i] as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					MethodInfo m = mb.EngineInfo.Select(name, value, hasValue);
					if (m == null) continue;
					received++;
					Invoke(mb, m, value, hasValue);
				}
			}
			if (received == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>A message with one value to every script of every active object (OnLevelWasLoaded).</summary>
		static void SendToAll(string name, object value, bool hasValue)
		{
			MonoBehaviour[] all = s_Behaviours.ToArray();
			for (int i = 0; i < all.Length; i++) {
				MonoBehaviour mb = all[i];
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
				MethodInfo m = mb.EngineInfo.Select(name, value, hasValue);
				if (m != null) Invoke(mb, m, value, hasValue);
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float t)
		{
			PendingDestroy p;
			p.obj = obj;
			p.time = Time.time + t;
			s_PendingDestroys.Add(p);
		}

		/// <summary>Destroys now: OnDisable and OnDestroy (when callbacks), children too.</summary>
		internal static void DestroyNow(Object obj, bool callbacks)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				List<GameObject> nodes = new List<GameObject>();
				CollectSubtree(go.m_Transform, nodes);
				if (callbacks && go.m_Registered) {
					for (int i = 0; i < nodes.Count; i++) {
						List<Component> comps = nodes[i].m_Components;
						for (int j = 0; j < comps.Count; j++) {
							MonoBehaviour mb = comps[j] as MonoBehaviour;
							if (mb != null && !mb.m_Destroyed) SendOnDisable(mb);
						}
					}
					for (int i = 0; i < nodes.Count; i++) {
						List<Component> comps = nodes[i].m_Components;
						for (int j = 0; j < comps.Count; j++) {
							MonoBehaviour mb = comps[j] as MonoBehaviour;
							if (mb != null && !mb.m_Destroyed && mb.m_Awoken) Call(mb, mb.EngineInfo.onDestroy);
						}
					}
				}
				Transform parent = go.m_Transform.m_Parent;
				if (parent != null) parent.m_Children.Remove(go.m_Transform);
				for (int i = 0; i < nodes.Count; i++) {
					nodes[i].m_Destroyed = true;
					List<Component> comps = nodes[i].m_Components;
					for (int j = 0; j < comps.Count; j++) {
						comps[j].m_Destroyed = true;
						MonoBehaviour mb = comps[j] as MonoBehaviour;
						// A reference test: the overloaded == already counts the component as destroyed.
						if ((object)mb != null) StopAllCoroutines(mb);
					}
				}
				s_Dirty = true;
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				if (c is Transform) {
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && callbacks) {
					SendOnDisable(mb);
					if (mb.m_Awoken) Call(mb, mb.EngineInfo.onDestroy);
				}
				if (mb != null) StopAllCoroutines(mb);
				if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				s_Dirty = true;
				return;
			}
			obj.m_Destroyed = true;
		}

		static void ProcessDestroys()
		{
			for (int round = 0; round < 100 && s_PendingDestroys.Count > 0; round++) {
				List<PendingDestroy> due = new List<PendingDestroy>();
				List<PendingDestroy> later = new List<PendingDestroy>();
				for (int i = 0; i < s_PendingDestroys.Count; i++) {
					if (Time.time >= s_PendingDestroys[i].time) due.Add(s_PendingDestroys[i]);
					else later.Add(s_PendingDestroys[i]);
				}
				if (due.Count == 0) break;
				s_PendingDestroys = later;
				for (int i = 0; i < due.Count; i++) DestroyNow(due[i].obj, true);
			}
		}

		static void Compact()
		{
			if (!s_Dirty) return;
			s_Dirty = false;
			s_GameObjects.RemoveAll(delegate (GameObject g) { return g.m_Destroyed; });
			s_Behaviours.RemoveAll(delegate (MonoBehaviour b) { return b.m_Destroyed; });
			s_StepComponents.RemoveAll(delegate (Component c) { return c.m_Destroyed; });
		}

		// ---- the frame ----

		static bool Eligible(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
		}

		/// <summary>
		/// One frame: Start (scripts not started yet), FixedUpdate (as many fixed steps as the
		/// scaled time allows), Update, coroutines due, engine components, LateUpdate, OnGUI,
		/// WaitForEndOfFrame coroutines, then deferred destroys, scene loads and quit.
		/// </summary>
		internal static void Step(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();

			int n = s_Behaviours.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = s_Behaviours[i];
				if (!mb.m_Started && Eligible(mb)) {
					mb.m_Started = true;
					Call(mb, mb.EngineInfo.start);
				}
			}

			float fixedStep = Time.fixedDeltaTime;
			Time.s_FixedAccumulator += Time.deltaTime;
			while (fixedStep > 0f && Time.s_FixedAccumulator >= fixedStep) {
				Time.s_FixedAccumulator -= fixedStep;
				Time.s_InFixedStep = true;
				for (int i = 0; i < n; i++) {
					MonoBehaviour mb = s_Behaviours[i];
					if (mb.m_FixedUpdate != null && mb.m_Started && Eligible(mb)) Run(mb.m_FixedUpdate);
				}
				Time.s_InFixedStep = false;
			}

			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Update != null && mb.m_Started && Eligible(mb)) Run(mb.m_Update);
			}

			RunCoroutines();

			int sn = s_StepComponents.Count;
			float dt = Time.deltaTime;
			for (int i = 0; i < sn; i++) {
				Component c = s_StepComponents[i];
				if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.m_Enabled) continue;
				try {
					c.EngineStep(dt);
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}

			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_LateUpdate != null && mb.m_Started && Eligible(mb)) Run(mb.m_LateUpdate);
			}

			// OnGUI runs once per frame here, while Unity calls it once for each GUI event, at
			// least a layout pass and a repaint pass per frame.
			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_OnGUI != null && mb.m_Started && Eligible(mb)) Run(mb.m_OnGUI);
			}
			s_GuiPresses.Clear();

			RunEndOfFrameCoroutines();

			// Queued destroys take effect only here, after OnGUI and the WaitForEndOfFrame
			// coroutines. That is later in the frame than in Unity, which carries them out before
			// rendering.
			ProcessDestroys();
			ProcessLoads();
			if (s_QuitPending) {
				s_QuitPending = false;
				SendToAll("OnApplicationQuit", null, false);
				PlayerPrefs.Save();
			}
			Compact();
		}

		internal static void RequestQuit()
		{
			s_QuitPending = true;
		}

		/// <summary>Everything destroyed at once without callbacks, and all engine state back to its start.</summary>
		internal static void Reset()
		{
			for (int i = 0; i < s_GameObjects.Count; i++) {
				GameObject go = s_GameObjects[i];
				go.m_Destroyed = true;
				for (int j = 0; j < go.m_Components.Count; j++) go.m_Components[j].m_Destroyed = true;
			}
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_StepComponents.Clear();
			s_PendingDestroys.Clear();
			s_GuiPresses.Clear();
			s_QuitPending = false;
			s_Dirty = false;
			ResetCoroutines();
			ResetScenes();
		}
	}
}
