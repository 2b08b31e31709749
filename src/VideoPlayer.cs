using UnityEngine;
using System.Collections;

/// <summary>
/// The intro movie of the video scene. It announces itself to Manager_Game, which has it play; when
/// the movie has run, the game goes on through Manager_Game.OnVideoFinished.
/// </summary>
public class VideoPlayer : MonoBehaviour {

	/// <summary>
	/// Running time of the intro movie in seconds.
	/// </summary>
	public float movieLength = 30f;

	void Start(){
		Manager_Game.OnVideoSceneLoaded(this);
	}

	public void PlayMovie(){
		StartCoroutine(Play());
	}

	IEnumerator Play(){
		Debug.Log("VideoPlayer: Playing " + Manager_Game.introMovie_Filename);
		yield return new WaitForSeconds(movieLength);
		Manager_Game.OnVideoFinished();
	}
}
