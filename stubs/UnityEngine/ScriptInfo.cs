// Stand-in for the Unity engine: how the engine finds a script's message methods (Awake, Update,
// SendMessage targets...) by name, public or private, inherited or overridden; cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class ScriptInfo
	{
		static readonly Dictionary<Type, ScriptInfo> s_Cache = new Dictionary<Type, ScriptInfo>();

		readonly Type m_Type;
		readonly Dictionary<string, MethodInfo[]> m_Methods = new Dictionary<string, MethodInfo[]>();

		public readonly MethodInfo awake, start, update, lateUpdate, fixedUpdate, onGUI, onEnable, onDisable, onDestroy;

		ScriptInfo(Type type)
		{
			m_Type = type;
			awake = Find0("Awake");
			start = Find0("Start");
			update = Find0("Update");
			lateUpdate = Find0("LateUpdate");
			fixedUpdate = Find0("FixedUpdate");
			onGUI = Find0("OnGUI");
			onEnable = Find0("OnEnable");
			onDisable = Find0("OnDisable");
			onDestroy = Find0("OnDestroy");
		}

		public static ScriptInfo Get(Type type)
		{
			lock (s_Cache) {
				ScriptInfo info;
				if (!s_Cache.TryGetValue(type, out info)) {
					info = new ScriptInfo(type);
					s_Cache[type] = info;
				}
				return info;
			}
		}

		/// <summary>Instance methods of that name with 0 or 1 parameter, the most derived declaration first.</summary>
		public MethodInfo[] Candidates(string name)
		{
			MethodInfo[] found;
			lock (m_Methods) {
				if (m_Methods.TryGetValue(name, out found)) return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = m_Type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(flags)) {
					if (m.Name != name || m.ContainsGenericParameters) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1 || (ps.Length == 1 && ps[0].ParameterType.IsByRef)) continue;
					bool hidden = false;
					for (int i = 0; i < list.Count && !hidden; i++) hidden = SameParameters(list[i], ps);
					if (!hidden) list.Add(m);
				}
			}
			found = list.ToArray();
			lock (m_Methods) m_Methods[name] = found;
			return found;
		}

		static bool SameParameters(MethodInfo m, ParameterInfo[] ps)
		{
			ParameterInfo[] other = m.GetParameters();
			if (other.Length != ps.Length) return false;
			for (int i = 0; i < ps.Length; i++) if (other[i].ParameterType != ps[i].ParameterType) return false;
			return true;
		}

		MethodInfo Find0(string name)
		{
			foreach (MethodInfo m in Candidates(name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		/// <summary>
		/// The method a message calls: with a value, one taking that value (else one without
		/// parameters); without a value, one without parameters (else one taking a parameter, which
		/// then fails as in Unity: the caller logs it).
		/// </summary>
		public MethodInfo Select(string name, object value, bool hasValue)
		{
			MethodInfo[] candidates = Candidates(name);
			MethodInfo none = null, one = null;
			for (int i = 0; i < candidates.Length; i++) {
				MethodInfo m = candidates[i];
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (one == null && hasValue && Accepts(ps[0].ParameterType, value)) one = m;
				else if (one == null && !hasValue) one = m;
			}
			if (hasValue) return one ?? none ?? (candidates.Length > 0 ? candidates[0] : null);
			return none ?? one;
		}

		internal static bool Accepts(Type t, object value)
		{
			if (value == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
			return t.IsInstanceOfType(value);
		}
	}
}
