// Stand-in for the Unity engine: coroutines (Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation) and the engine's scheduler that resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		/// <summary>Resumes after this many seconds of scaled game time.</summary>
		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Finished;
		internal Engine.Wait m_Wait;
		internal int m_ReadyFrame;
		internal float m_ResumeTime;
		internal object m_WaitObject;
		internal List<Coroutine> m_Waiters;

		internal Coroutine() { }
	}

	/// <summary>A scene load in progress (Application.LoadLevelAsync).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone { get { return m_IsDone; } }

		public float progress { get { return m_Progress; } }
	}

	internal static partial class Engine
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			Done,
			Child
		}

		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<Coroutine> s_EndOfFrame = new List<Coroutine>();
		static List<Coroutine> s_EndOfFrameSpare = new List<Coroutine>();

		/// <summary>Runs the routine up to its first yield now, then schedules it.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			if (owner.m_Coroutines == null) owner.m_Coroutines = new List<Coroutine>();
			owner.m_Coroutines.Add(co);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.m_Finished) return;
			bool more;
			try {
				more = co.m_Routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (co.m_Finished) return;
			if (!more) {
				Finish(co);
				return;
			}
			Schedule(co, co.m_Routine.Current);
		}

		static void Finish(Coroutine co)
		{
			co.m_Finished = true;
			if (co.m_Owner.m_Coroutines != null) co.m_Owner.m_Coroutines.Remove(co);
			List<Coroutine> waiters = co.m_Waiters;
			co.m_Waiters = null;
			if (waiters == null) return;
			for (int i = 0; i < waiters.Count; i++) {
				Coroutine w = waiters[i];
				if (!w.m_Finished && w.m_Wait == Wait.Child && w.m_WaitObject == co) Advance(w);
			}
		}

		static void Schedule(Coroutine co, object y)
		{
			co.m_WaitObject = null;
			co.m_ReadyFrame = Time.frameCount + 1;
			if (y == null) {
				co.m_Wait = Wait.NextFrame;
			} else if (y is WaitForSeconds) {
				co.m_Wait = Wait.Seconds;
				co.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			} else if (y is WaitForEndOfFrame) {
				co.m_Wait = Wait.EndOfFrame;
				s_EndOfFrame.Add(co);
			} else if (y is WWW || y is AsyncOperation) {
				co.m_Wait = Wait.Done;
				co.m_WaitObject = y;
			} else if (y is Coroutine || y is IEnumerator) {
				Coroutine child = y as Coroutine ?? StartCoroutine(co.m_Owner, (IEnumerator)y);
				if (child == null || child.m_Finished) {
					co.m_Wait = Wait.NextFrame;
				} else {
					co.m_Wait = Wait.Child;
					co.m_WaitObject = child;
					if (child.m_Waiters == null) child.m_Waiters = new List<Coroutine>();
					child.m_Waiters.Add(co);
				}
			} else {
				co.m_Wait = Wait.NextFrame;
			}
		}

		static bool IsDone(object o)
		{
			WWW www = o as WWW;
			if (www != null) return www.isDone;
			return ((AsyncOperation)o).isDone;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			co.m_Finished = true;
			co.m_Waiters = null;
			if (co.m_Owner.m_Coroutines != null) co.m_Owner.m_Coroutines.Remove(co);
		}

		internal static void StopAllCoroutines(MonoBehaviour mb)
		{
			List<Coroutine> list = mb.m_Coroutines;
			if (list == null || list.Count == 0) return;
			mb.m_Coroutines = null;
			for (int i = 0; i < list.Count; i++) {
				list[i].m_Finished = true;
				list[i].m_Waiters = null;
			}
		}

		/// <summary>After Update: resumes coroutines waiting for a frame, for time, or for a download or load.</summary>
		static void RunCoroutines()
		{
			int frame = Time.frameCount;
			float now = Time.time;
			int n = s_Coroutines.Count;
			for (int i = 0; i < n; i++) {
				Coroutine co = s_Coroutines[i];
				if (co.m_Finished || frame < co.m_ReadyFrame) continue;
				switch (co.m_Wait) {
				case Wait.NextFrame:
					Advance(co);
					break;
				case Wait.Seconds:
					if (now >= co.m_ResumeTime) Advance(co);
					break;
				case Wait.Done:
					if (IsDone(co.m_WaitObject)) Advance(co);
					break;
				}
			}
			s_Coroutines.RemoveAll(delegate (Coroutine c) { return c.m_Finished; });
		}

		static void RunEndOfFrameCoroutines()
		{
			List<Coroutine> due = s_EndOfFrame;
			s_EndOfFrame = s_EndOfFrameSpare;
			for (int i = 0; i < due.Count; i++) {
				Coroutine co = due[i];
				if (!co.m_Finished && co.m_Wait == Wait.EndOfFrame) Advance(co);
			}
			due.Clear();
			s_EndOfFrameSpare = due;
		}

		static void ResetCoroutines()
		{
			for (int i = 0; i < s_Coroutines.Count; i++) s_Coroutines[i].m_Finished = true;
			s_Coroutines.Clear();
			s_EndOfFrame.Clear();
			s_EndOfFrameSpare.Clear();
		}
	}
}
