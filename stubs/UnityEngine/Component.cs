// Stand-in for the Unity engine: UnityEngine.Component and UnityEngine.Behaviour (a component
// attached to a GameObject; lookups and messages forward to its GameObject).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		internal override string EngineGetName() { return m_GameObject != null ? m_GameObject.name : base.EngineGetName(); }

		internal override void EngineSetName(string value)
		{
			if (m_GameObject != null) m_GameObject.name = value;
			else base.EngineSetName(value);
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		/// <summary>
		/// Called once per frame (after Update) for every enabled component of an active GameObject
		/// that is not a MonoBehaviour and overrides it; engine components advance their state here.
		/// </summary>
		internal virtual void EngineStep(float deltaTime) { }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>Toggling a MonoBehaviour on an active object sends OnEnable / OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy) Engine.EnableChanged(mb);
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
