// Stand-in for the Unity engine: AudioClip, AudioSource and AudioListener. Nothing is heard; a
// source is "playing" for its clip's length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; set by whoever supplies the clip.</summary>
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_Time;
		// Time left of the longest one-shot still sounding.
		float m_OneShotLeft;

		public AudioClip clip;

		public bool isPlaying { get { return m_Playing || m_OneShotLeft > 0f; } }

		public void Play() {
			if (clip == null)
				return;
			m_Playing = true;
			m_Time = 0f;
		}

		public void Stop() {
			m_Playing = false;
			m_Time = 0f;
		}

		/// <summary>Plays the clip over whatever is playing, without changing clip.</summary>
		public void PlayOneShot(AudioClip clip) {
			if (clip != null && clip.length > m_OneShotLeft)
				m_OneShotLeft = clip.length;
		}

		/// <summary>As Unity does: a temporary "One shot audio" object at the position plays the clip and is destroyed when it ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			if (clip == null)
				return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length);
		}

		internal override void EngineStep(float deltaTime) {
			if (m_OneShotLeft > 0f)
				m_OneShotLeft -= deltaTime;
			if (m_Playing) {
				m_Time += deltaTime;
				if (clip == null || m_Time >= clip.length)
					Stop();
			}
		}
	}

	public static class AudioListener
	{
		/// <summary>The master volume, 0..1.</summary>
		public static float volume = 1f;
	}
}
