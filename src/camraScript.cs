/*
 * Runs a three-second cheer. turnOn restarts the timer, plays the sound and shows the child
 * particle renderers, and Update calls turnOff once the timer passes three seconds.
 */
using UnityEngine;

public class camraScript : MonoBehaviour
{
	float timer;
	bool isOn;
	ParticleRenderer[]  particles;
	AudioSource cheerSound;

	// Use this for initialization
	void Start()
	{
		particles = gameObject.GetComponentsInChildren<ParticleRenderer>();
		cheerSound = GetComponent<AudioSource>();

		// Particles start hidden until turnOn; turnOff uses the list that Start fills here.
		turnOff();
	}

	public void turnOn()
	{

		isOn = true;
		timer = 0;

		if(cheerSound != null) cheerSound.Play();
		
		if(particles == null || particles.Length == 0)
			return;

		foreach(ParticleRenderer particle in particles)
		{
			particle.enabled = true;
		}

	}

	public void turnOff()
	{
		isOn = false;
		
		foreach(ParticleRenderer particle in particles)
		{
			particle.enabled = false;
		}
	}

	void Update()
	{
		if(isOn)
		{
			timer += Time.deltaTime;
			
			if(timer > 3)
			{
				turnOff();
			}
		}
	}
}
