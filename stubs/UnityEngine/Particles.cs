// Stand-in for the Unity engine: ParticleSystem and the legacy ParticleEmitter/ParticleRenderer.
// No particles are simulated; emitted particles are counted until their lifetime has passed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		// Age left of each live particle.
		List<float> m_Particles = new List<float>();

		/// <summary>Seconds each particle lives.</summary>
		public float startLifetime = 5f;

		public int particleCount { get { return m_Particles.Count; } }

		public void Play() { }

		public void Emit(int count) {
			for (int i = 0; i < count; i++)
				m_Particles.Add(startLifetime);
		}

		internal override void EngineStep(float deltaTime) {
			for (int i = m_Particles.Count - 1; i >= 0; i--) {
				m_Particles[i] -= deltaTime;
				if (m_Particles[i] <= 0f)
					m_Particles.RemoveAt(i);
			}
		}
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		/// <summary>The longest time a particle lives.</summary>
		public float maxEnergy = 3f;

		/// <summary>Removes the live particles; none are simulated here.</summary>
		public void ClearParticles() { }
	}

	public class ParticleRenderer : Renderer
	{
	}
}
