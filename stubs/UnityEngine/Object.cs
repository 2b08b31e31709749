// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine owns
// (Unity-style null comparison, deferred Destroy, DontDestroyOnLoad, Instantiate, FindObjectsOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		internal int m_InstanceID;
		internal bool m_Destroyed;
		string m_Name = "";

		public Object()
		{
			// Ids count up from 1 here, so every object gets a positive id, unlike Unity, where
			// objects created at runtime get negative instance ids.
			m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceID);
		}

		public string name
		{
			get { return EngineGetName(); }
			set { EngineSetName(value); }
		}

		internal virtual string EngineGetName() { return m_Name; }
		internal virtual void EngineSetName(string value) { m_Name = value; }

		public int GetInstanceID() { return m_InstanceID; }

		/// <summary>A new id for a copy made by MemberwiseClone (Instantiate).</summary>
		internal void EngineNewIdentity()
		{
			m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceID);
		}

		internal object EngineMemberwiseClone() { return MemberwiseClone(); }

		internal static bool IsNullOrDestroyed(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNullOrDestroyed(x), yNull = IsNullOrDestroyed(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNullOrDestroyed(exists); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return this == o;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString()
		{
			if (m_Destroyed) return "null";
			return name + " (" + GetType().FullName + ")";
		}

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys at the end of the frame in which t seconds (scaled time) have passed.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNullOrDestroyed(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNullOrDestroyed(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			if (go.transform.parent != null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroyOnLoad = true;
		}

		// ---- instantiation ----

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, null, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Engine.Instantiate(original, parent, true, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, null, false, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		// ---- finding ----

		/// <summary>The first live object of the type: components of active GameObjects, or active GameObjects.</summary>
		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Engine.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Every live object of the type; the array's element type is the requested type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindObjects(type, false);
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return FindObjectsOfType(type);
		}
	}
}
