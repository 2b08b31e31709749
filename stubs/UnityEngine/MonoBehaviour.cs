// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (a script: life-cycle messages found
// by reflection, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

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
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) Engine.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopAllCoroutines(this);
		}
	}
}
