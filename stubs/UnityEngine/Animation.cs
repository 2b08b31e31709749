// Stand-in for the Unity engine: the legacy Animation component. Clips are kept by name; playing
// states advance with time and fire their clips' AnimationEvents as they pass them. No pose is computed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once,
		Loop
	}

	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip;

		List<AnimationState> m_States = new List<AnimationState>();
		// Names waiting in CrossFadeQueued, each to play once nothing else is playing.
		List<string> m_Queue = new List<string>();

		/// <summary>Adds a clip (or replaces the clip of a state) under the given name.</summary>
		public void AddClip(AnimationClip clip, string newName) {
			AnimationState state = Find(newName);
			if (state == null) {
				state = new AnimationState();
				state.name = newName;
				m_States.Add(state);
			}
			state.clip = clip;
		}

		/// <summary>The state of that name. A name no clip was given for gets a blank clip one second long.</summary>
		public AnimationState this[string name] {
			get {
				AnimationState state = Find(name);
				if (state == null) {
					AnimationClip blank = new AnimationClip();
					blank.name = name;
					blank.length = 1f;
					AddClip(blank, name);
					state = Find(name);
				}
				return state;
			}
		}

		AnimationState Find(string name) {
			foreach (AnimationState state in m_States) {
				if (state.name == name)
					return state;
			}
			return null;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState state in m_States) {
					if (state.enabled)
						return true;
				}
				return false;
			}
		}

		public bool Play() {
			if (clip == null)
				return false;
			if (Find(clip.name) == null)
				AddClip(clip, clip.name);
			return Play(clip.name);
		}

		/// <summary>Stops the other states and plays this one; a state already playing is not rewound.</summary>
		public bool Play(string animation) {
			AnimationState state = this[animation];
			foreach (AnimationState other in m_States) {
				if (other != state)
					other.Stop();
			}
			state.enabled = true;
			return true;
		}

		// Without poses a cross-fade ends where Play does: this state playing, the others stopped.
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		/// <summary>Plays the animation once the ones playing now have finished (at once if none is playing).</summary>
		public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) {
			if (isPlaying)
				m_Queue.Add(animation);
			else
				Play(animation);
			return this[animation];
		}

		/// <summary>Plays the animation alongside the ones already playing.</summary>
		public void Blend(string animation) { this[animation].enabled = true; }

		public void Stop() {
			m_Queue.Clear();
			foreach (AnimationState state in m_States)
				state.Stop();
		}

		/// <summary>Would apply the current pose; there is no pose here.</summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }

		internal override void EngineStep(float deltaTime) {
			if (m_Queue.Count == 0 && !isPlaying) return;
			List<AnimationState> playing = new List<AnimationState>();
			foreach (AnimationState state in m_States) {
				if (state.enabled)
					playing.Add(state);
			}
			foreach (AnimationState state in playing) {
				// An event of an earlier state may have stopped this one.
				if (state.enabled)
					Advance(state, deltaTime);
			}
			if (m_Queue.Count > 0 && !isPlaying) {
				string next = m_Queue[0];
				m_Queue.RemoveAt(0);
				Play(next);
			}
		}

		void Advance(AnimationState state, float deltaTime) {
			float length = state.length;
			float from = state.time;
			float to = from + deltaTime * state.speed;
			if (to < length) {
				state.time = to;
				FireEvents(state, from, to, false);
				return;
			}
			switch (state.wrapMode) {
				case WrapMode.Loop:
					if (length <= 0f) {
						state.time = 0f;
						return;
					}
					FireEvents(state, from, length, true);
					to -= length;
					while (to >= length && state.enabled) {
						FireEvents(state, 0f, length, true);
						to -= length;
					}
					if (!state.enabled)
						return;
					state.time = to;
					FireEvents(state, 0f, to, false);
					break;
				default:
					FireEvents(state, from, length, true);
					state.Stop();
					break;
			}
		}

		// Fires the clip's events whose time is in [from, to), or [from, to] when the end is reached.
		void FireEvents(AnimationState state, float from, float to, bool includeEnd) {
			if (state.clip == null)
				return;
			foreach (AnimationEvent evt in state.clip.SortedEvents()) {
				// An event that stopped this state ends its events too.
				if (!state.enabled)
					return;
				if (evt.time >= from && (evt.time < to || (includeEnd && evt.time <= to)))
					gameObject.SendMessage(evt.functionName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;

		/// <summary>True while the state plays; setting it starts or halts it where it is.</summary>
		public bool enabled;

		public float length { get { return clip != null ? clip.length : 0f; } }

		// Stopping a state rewinds it.
		internal void Stop() {
			enabled = false;
			time = 0f;
		}
	}

	public class AnimationClip : Object
	{
		List<AnimationEvent> m_Events = new List<AnimationEvent>();

		/// <summary>Seconds; set by whoever supplies the clip.</summary>
		public float length { get; set; }
		public float frameRate = 60f;

		/// <summary>Adds a copy of the event; the clip is shared by everything that plays it.</summary>
		public void AddEvent(AnimationEvent evt) {
			AnimationEvent copy = new AnimationEvent();
			copy.time = evt.time;
			copy.functionName = evt.functionName;
			m_Events.Add(copy);
			m_Sorted = null;
		}
		AnimationEvent[] m_Sorted;

		// In time order; events of the same time stay in the order they were added.
		internal AnimationEvent[] SortedEvents() { return m_Sorted ?? (m_Sorted = m_Events.OrderBy(e => e.time).ToArray()); }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}
}
