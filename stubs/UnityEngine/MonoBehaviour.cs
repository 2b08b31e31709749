// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (a script: life-cycle messages found
// by reflection, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal ScriptInfo m_Info;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableSent;
		internal Action m_Update, m_LateUpdate, m_FixedUpdate, m_OnGUI;
		internal List<Coroutine> m_Coroutines;

		internal ScriptInfo EngineInfo
		{
			get {
				if (m_Info == null) m_Info = ScriptInfo.Get(GetType());
				return m_Info;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		/// <summary>Starts the coroutine method of that name (0 or 1 parameter) on this script.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutineByName(methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutineByName(methodName, value, true);
		}

		Coroutine StartCoroutineByName(string methodName, object value, bool hasValue)
		{
			MethodInfo m = EngineInfo.Select(methodName, value, hasValue);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try {
				routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (m_Coroutines == null) return;
			for (int i = m_Coroutines.Count - 1; i >= 0; i--) {
				if (i < m_Coroutines.Count && m_Coroutines[i].m_Routine == routine) Engine.StopCoroutine(m_Coroutines[i]);
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) Engine.StopCoroutine(routine);
		}

		public void StopCoroutine(string methodName)
		{
			if (m_Coroutines == null) return;
			for (int i = m_Coroutines.Count - 1; i >= 0; i--) {
				if (i < m_Coroutines.Count && m_Coroutines[i].m_MethodName == methodName) Engine.StopCoroutine(m_Coroutines[i]);
			}
		}

		public void StopAllCoroutines()
		{
			Engine.StopAllCoroutines(this);
		}
	}
}
