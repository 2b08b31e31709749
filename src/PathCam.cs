/*
 * Holds ordered waypoints that PathCamController hands to iTween as a camera path.
 */
using UnityEngine;

public class PathCam : MonoBehaviour 
{
	public Transform[]			pathPoints;
}
