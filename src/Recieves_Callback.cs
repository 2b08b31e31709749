using UnityEngine;

public abstract class Recieves_Callback : MonoBehaviour {

    // Use this for initialization
    public virtual void Start() {

    }



	/// <summary>
	/// Callback used when there is no choice to pass.
	/// </summary>
	public abstract void OnCallback(); //only used for simple things (no decline)

	/// <summary>
	/// The int carries the player's choice, such as accept or dismiss.
	/// </summary>
	public abstract void OnCallback(int playerChoice); //used for dismiss/accept etc..
}
