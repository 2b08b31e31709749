/*
 * Keeps one trophy manager alive across scene loads and registers it with Manager_Game.
 * UnlockTrophy stores a trophy's enum name in FSSave and saves at once. SetupTrophyRoom later
 * hides every Trophy in the current scene, then parses those saved names back into TrophyIDs and
 * lights up the matching trophies.
 */
using UnityEngine;
using System.Collections.Generic;

public class Manager_Trophy : MonoBehaviour
{
	public enum TrophyIDs
	{
		BUILDER_LV_00,
		BUILDER_LV_01,
		BUILDER_LV_02,
		
		CHAMPIONSHIP_LV_00,
		CHAMPIONSHIP_LV_01,
		CHAMPIONSHIP_LV_02,
		
		MINIGAME_LV_00,
		MINIGAME_LV_01,
		MINIGAME_LV_02,
		
		MOGUL_LV_00,
		MOGUL_LV_01,
		MOGUL_LV_02,
		
		RECRUIT_LV_00,
		RECRUIT_LV_01,
		RECRUIT_LV_02,
		
		SOCIAL_LV_00,
		SOCIAL_LV_01,
		SOCIAL_LV_02
	};
	
	public void Start()
	{
		DontDestroyOnLoad(this.gameObject);
        Manager_Game.RegisterManager(Manager_Game.ManagerType.TROPHY, this);
	}

	public void SetupTrophyRoom()
	{
		//Deactivates all trophies in the scene, then activates the unlocked ones

		//Generates dicitonary of trophies in the scene by ID
		Dictionary<string, Trophy> trophiesInScene = new Dictionary<string, Trophy>();
		
		Trophy[] trophies = (Trophy[])FindObjectsOfType(typeof(Trophy));
		for(int i = 0; i < trophies.Length; ++i)
		{
			// Each ID string may belong to only one trophy in the scene, since Dictionary.Add
			// throws on a duplicate key.
			foreach(string t in trophies[i].GetIDs())
				trophiesInScene.Add(t, trophies[i]);
			
			trophies[i].DeactivateTrophy();
		}
		
		
		
		//Loops through active trophies and activates proper trophy
		string[] trophyIds = (string[])FSSave.Data.unlockedTrophies.ToArray(typeof(string));
		for(int i = 0; i < trophyIds.Length; ++i)
		{
			Debug.Log("Activating Trophy: " + trophyIds[i]);
			// Each saved name must match both a trophy found in the scene and a TrophyIDs member,
			// or the dictionary lookup or Enum.Parse throws.
			trophiesInScene[trophyIds[i]].ActivateTrophy((TrophyIDs)System.Enum.Parse(typeof(TrophyIDs), trophyIds[i]));
		}
	}
	
	public void UnlockTrophy(TrophyIDs ID)
	{
		FSSave.UnlockTrophy(ID.ToString());
		FSSave.Save();
	}

}
