/*
 * Base for trophies placed in a scene: each subclass supplies its ID strings and per-ID
 * activation, while the plain DeactivateTrophy hides the whole object tree.
 */
using UnityEngine;

public abstract class Trophy : MonoBehaviour
{
	public abstract string[] GetIDs();
	public virtual void DeactivateTrophy()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public abstract void ActivateTrophy(Manager_Trophy.TrophyIDs ID);
	public abstract void DeactivateTrophy(Manager_Trophy.TrophyIDs ID);
}
