/*
 * Groups a 2D raycast hit with a 2D launcher and one of its ray records.
 */
using UnityEngine;

public class ArcReactorHitInfo2D {
	public ArcReactor_Launcher2D launcher;
	public ArcReactor_Launcher2D.RayInfo rayInfo;
	public RaycastHit2D raycastHit;
}
