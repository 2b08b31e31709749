/*
 * Groups a 3D raycast hit with a launcher and one of its ray records.
 */
using UnityEngine;

public class ArcReactorHitInfo {
	public ArcReactor_Launcher launcher;
	public ArcReactor_Launcher.RayInfo rayInfo;
	public RaycastHit raycastHit;
}
