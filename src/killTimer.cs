using UnityEngine;

/// <summary>
/// Destroys its object lifeSpan seconds after Activate, e.g. a thrown ball.
/// </summary>
public class killTimer : MonoBehaviour {

	public float lifeSpan = 5.0f;

	public void Activate(){
		Destroy(gameObject, lifeSpan);
	}
}
