/*
 * Shows several tiers on one trophy object, with IDs[i] matched to trophyMaterials[i].
 * currentActiveIndex holds the highest tier shown, and -1 means hidden.
 */
using UnityEngine;

public class Trophy_MultiTier : Trophy
{
	public Renderer	trophyRenderer;
	public Manager_Trophy.TrophyIDs[]		IDs;
	
	public Material[] trophyMaterials;
	
	int currentActiveIndex = -1;
	
	public override string[] GetIDs()
	{
		string[] resultIDs = new string[IDs.Length];
		for(int i = 0; i < IDs.Length; ++i)
			resultIDs[i] = IDs[i].ToString();
		
		return resultIDs;
	}
	
	public override void ActivateTrophy(Manager_Trophy.TrophyIDs ID)
	{
		for(int i = 0; i < IDs.Length; ++i)
		{
			// Tiers only move up. Example: with tier 2 shown, activating the first ID does
			// nothing.
			if(IDs[i].Equals(ID) && currentActiveIndex < i)
			{
				gameObject.SetActiveRecursively(true);
				currentActiveIndex = i;
				
				// Change Material
				if(trophyRenderer != null)
					if(trophyMaterials.Length > i)
						if(trophyMaterials[i] != null)
							trophyRenderer.material = trophyMaterials[i];
			}
		}
	}
	public override void DeactivateTrophy()
	{
		currentActiveIndex = -1;
		base.DeactivateTrophy();
	}
	
	public override void DeactivateTrophy(Manager_Trophy.TrophyIDs ID)
	{
		// Hides the trophy only if ID is the tier currently shown.
		for(int i = 0; i < IDs.Length; ++i)
			if(IDs[i].Equals(ID) && currentActiveIndex == i)
			{
				gameObject.SetActiveRecursively(false);
				currentActiveIndex = -1;
			}
	}
	
	
}
