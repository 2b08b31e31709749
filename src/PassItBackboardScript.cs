/*
 * Spins the object about its forward axis, faster each round: with the defaults, round 3 turns 45
 * degrees per second.
 */
using UnityEngine;

public class PassItBackboardScript : MonoBehaviour {

	public PassItGUIManager guiMan;
	public float degreesPerSecond = 30;
	public float increasePerRound = 7.5f;

	void Update() {
		transform.Rotate(Vector3.forward, (degreesPerSecond + ((guiMan.CurrentRound - 1) * increasePerRound)) * Time.deltaTime);
	}
}
