using UnityEngine;

/// <summary>
/// A player's look and animation clips: which of the model's meshes shows, the clips the court
/// and minigame controllers play, and the held ball's dribble animation.
/// </summary>
public class PlayerSetup : MonoBehaviour {

	/// <summary>
	/// The model's interchangeable meshes, one renderer per look.
	/// </summary>
	[System.Serializable]
	public class RendererSelect {
		public Renderer[] renderers = new Renderer[0];
	}

	public RendererSelect rSel = new RendererSelect();

	public AnimationClip idleAnim;
	public AnimationClip runAnim;
	public AnimationClip jumpShotAnim;
	public AnimationClip jumpShotPause;
	public AnimationClip runningDribbleAnim;
	public AnimationClip standingDribbleAnim;
	public AnimationClip[] dunkAnims;

	//The held ball's own animation and its clips for both dribbles
	public Animation ballAnimation;
	public AnimationClip movingDribbleAnimBall;
	public AnimationClip standingDribbleAnimBall;

	/// <summary>
	/// Shows the player's mesh (FSPlayer.GetMesh). A minigame played with no player picked
	/// passes null and keeps the model's own look.
	/// </summary>
	public void SetPlayer(FSPlayer p){
		if(p == null)
			return;

		SetPlayer(p.GetMesh());
	}

	/// <summary>
	/// Shows the mesh at index and hides the others.
	/// </summary>
	public void SetPlayer(int index){
		for(int i = 0; i < rSel.renderers.Length; i++){
			rSel.renderers[i].enabled = (i == index);
		}
	}

	public AnimationClip GetDunkAnim(){
		return dunkAnims[Random.Range(0, dunkAnims.Length)];
	}

	// Players without a ball animation dribble with the body clip alone.
	public void StartRunningDribble(){
		if(ballAnimation != null)
			ballAnimation.Play(movingDribbleAnimBall.name);
	}

	public void StartStandingDribble(){
		if(ballAnimation != null)
			ballAnimation.Play(standingDribbleAnimBall.name);
	}
}
