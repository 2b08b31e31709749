// Stand-in for the Unity engine: UnityEngine.GameObject (components, tag, layer, active state,
// Find by name or path, FindGameObjectWithTag, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>(4);
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_Registered;
		string m_Tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			Engine.AttachComponent(this, new Transform());
			Engine.RegisterGameObject(this);
		}

		/// <summary>A blank object for Instantiate: no Transform, not registered yet.</summary>
		internal GameObject(string name, bool blank)
		{
			this.name = name;
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here, while Unity throws for a tag that is not defined in the
			// project's tag list.
			set { m_Tag = value; }
		}

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// A plain string comparison here, while Unity logs an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		// ---- active state ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get {
				GameObject go = this;
				while (true) {
					if (!go.m_ActiveSelf) return false;
					Transform p = go.m_Transform != null ? go.m_Transform.m_Parent : null;
					if (p == null) return true;
					go = p.m_GameObject;
				}
			}
		}

		/// <summary>The old API: reads activeInHierarchy, writes like SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			Engine.ChangeActivity(this, delegate { m_ActiveSelf = value; });
		}

		/// <summary>The old API: sets the active flag of this object and of all its descendants.</summary>
		public void SetActiveRecursively(bool state)
		{
			if (m_Destroyed) return;
			Engine.ChangeActivity(this, delegate { SetSelfRecursively(m_Transform, state); });
		}

		static void SetSelfRecursively(Transform t, bool state)
		{
			t.m_GameObject.m_ActiveSelf = state;
			for (int i = 0; i < t.m_Children.Count; i++) SetSelfRecursively(t.m_Children[i], state);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			// Components named by a RequireComponent attribute on the type are not added here,
			// unlike Unity, which adds them along with it.
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Engine.AttachComponent(this, c);
			return c;
		}

		public T GetComponent<T>()
		{
			for (int i = 0; i < m_Components.Count; i++) {
				Component c = m_Components[i];
				if (c is T && !c.m_Destroyed) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < m_Components.Count; i++) {
				Component c = m_Components[i];
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			}
			return null;
		}

		/// <summary>The component whose class (or a base class) has this simple name.</summary>
		public Component GetComponent(string type)
		{
			for (int i = 0; i < m_Components.Count; i++) {
				Component c = m_Components[i];
				if (c.m_Destroyed) continue;
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
					if (t.Name == type) return c;
				}
			}
			return null;
		}

		/// <summary>Depth first over this object and its children; only active objects.</summary>
		public T GetComponentInChildren<T>()
		{
			Component c = GetComponentInChildren(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			return FindInChildren(m_Transform, type);
		}

		static Component FindInChildren(Transform t, Type type)
		{
			GameObject go = t.m_GameObject;
			if (!go.m_ActiveSelf) return null;
			Component c = go.GetComponent(type);
			if (c != null) return c;
			for (int i = 0; i < t.m_Children.Count; i++) {
				c = FindInChildren(t.m_Children[i], type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy) CollectInChildren(m_Transform, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
		{
			GameObject go = t.m_GameObject;
			if (!includeInactive && !go.m_ActiveSelf) return;
			for (int i = 0; i < go.m_Components.Count; i++) {
				Component c = go.m_Components[i];
				if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
			}
			for (int i = 0; i < t.m_Children.Count; i++) CollectInChildren(t.m_Children[i], includeInactive, list);
		}

		// ---- messages ----

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }

		// ---- finding ----

		/// <summary>An active object by name, or by path "a/b/c" (a leading '/' means a root object).</summary>
		public static GameObject Find(string name)
		{
			List<GameObject> all = Engine.s_GameObjects;
			int slash = name.IndexOf('/');
			if (slash < 0) {
				for (int i = 0; i < all.Count; i++) {
					GameObject go = all[i];
					if (!go.m_Destroyed && go.name == name && go.activeInHierarchy) return go;
				}
				return null;
			}
			bool rootOnly = slash == 0;
			string path = rootOnly ? name.Substring(1) : name;
			slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			for (int i = 0; i < all.Count; i++) {
				GameObject go = all[i];
				if (go.m_Destroyed || go.name != first) continue;
				if (rootOnly && go.m_Transform.m_Parent != null) continue;
				Transform t = rest == null ? go.m_Transform : go.m_Transform.Find(rest);
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			List<GameObject> all = Engine.s_GameObjects;
			for (int i = 0; i < all.Count; i++) {
				GameObject go = all[i];
				// A tag that is not defined gives null here, unlike Unity, which throws for it.
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}
	}
}
