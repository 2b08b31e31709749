/*
 * Unity component whose Start and Update methods both do nothing.
 */
using UnityEngine;

public class BBD_Friend : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
