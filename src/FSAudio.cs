using UnityEngine;

/// <summary>
/// The game's sound player: one AudioSource on this object and the shared interface clips, reached
/// through the statics once the object has woken.
/// </summary>
public class FSAudio : MonoBehaviour {

	public static FSAudio Self;
	public static AudioSource Source;

	public AudioClip startButton;
	public AudioClip uiButton;
	public AudioClip backButton;
	public AudioClip coinCollect;
	public AudioClip missionComplete;
	public AudioClip placeholder;

	public static AudioClip StartButton { get { return Self.startButton; } }
	public static AudioClip UIButton { get { return Self.uiButton; } }
	public static AudioClip BackButton { get { return Self.backButton; } }
	public static AudioClip CoinCollect { get { return Self.coinCollect; } }
	public static AudioClip MissionComplete { get { return Self.missionComplete; } }
	public static AudioClip Placeholder { get { return Self.placeholder; } }

	void Awake(){
		Self = this;
		Source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Plays the clip on the shared source. Without an FSAudio the sound is not played.
	/// </summary>
	public static void PlaySound(AudioClip clip){
		if(!Self){
			return;
		}
		Source.clip = clip;
		Source.Play();
	}
}
