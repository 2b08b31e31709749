using UnityEngine;

/// <summary>
/// Waypoints a court player runs through in a sim game. CourtAI.StartPath sends the player to the
/// first point; each GetNextPoint then gives the following one, and null once the last point is
/// reached, which also rewinds the path for the next play.
/// </summary>
public class SimPlayPath : MonoBehaviour {

	public Transform[] points;

	int curPoint;

	public Transform GetNextPoint(){
		curPoint++;
		if(curPoint < points.Length){
			return points[curPoint];
		}

		curPoint = 0;
		return null;
	}
}
