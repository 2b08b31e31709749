using UnityEngine;

/// <summary>
/// Reports contact by polling bounds overlap with the runner's box each frame, without physics
/// triggers. Once touched stays true.
/// </summary>
public class RunnerObstacle : MonoBehaviour
{
	public bool isCoin;
	public RunnerController target; //assigned at run time by controller
	public AudioClip hitSound;
	public Vector3 hitForce = new Vector3(0,.4f,250);
	public ParticleSystem hitParticle;
	
	private bool touched = false;
	
	public bool Touched
	{
		get {
			return touched;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!touched && target != null){
			if(GetComponent<Collider>().bounds.Intersects(target.colBounds)){
				touched = true;	
			}
		}
	}
}
