/*
 * Builds and lays out the court's players for the current level. SetPlayersDisplayed destroys the
 * current instances and spawns owned players. On level 0 it also spawns unrecruited players,
 * generating new ones when too few exist. It then wires each CourtAI with a spawn point, basket,
 * dunk spots, sprint spots and highlights. Players beyond the spawn points get idle spots.
 * ResetPlayers and PlayerTransfered rebuild with the last requested count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CourtPlayerManager : MonoBehaviour
{
	public int maxPlayers;
	public GameObject[] playerPrefabs;
	public Transform[] playerSpawnPoints;
	public GameObject[] baskets;
	public GameObject[] dunkSpotsA;
	public GameObject[] dunkSpotsB;
	public GameObject[] dunkSpotsC;
	public GameObject centerCourt;
	public bool showRecruitable;
	public GameObject[] sprintSpots;
	public GameObject[] idleSpots;
	public GameObject acquireFacing;
	int curOwned;
	int curRecruitable;
	int curTotal;
	int recruitablePlayers;

	public int level;

	public bool onStart;

	bool init;
	private List<GameObject> playerInstances;
	private int curPlayerNum;

	public List<GameObject> PlayerInstances
	{
		get
		{
			return playerInstances;
		}
		set
		{
			playerInstances = value;
		}
	}

	// Use this for initialization
	void Start()
	{
		if(playerInstances == null)
			playerInstances = new List<GameObject> ();
	}

	public void SetPlayersDisplayed(int playerNum)
	{
		if(playerInstances == null)
			playerInstances = new List<GameObject> ();
		// A count matching the current instances only reactivates them. ResetPlayers clears the
		// list first so that a rebuild still happens.
		if(playerNum == playerInstances.Count)
		{
			ActivateNeededPlayers();
			return;
		}
		// Stores the uncapped request so that ResetPlayers can repeat it.
		curPlayerNum = playerNum;
		if(playerInstances != null)
		{

			for(int i = 0; i < playerInstances.Count; i++)
			{
				Destroy(playerInstances[i]);
			}

			playerInstances.Clear();
		}

		ArrayList players = FSSave.GetPlayersInLevel(FSUtility.curLevel);

		// On level 0, requests beyond the owned players are filled with recruitables. With
		// maxPlayers 8, playerNum 10 and 3 owned, 5 are needed; if only 2 exist, 3 are generated.
		if(FSUtility.curLevel == 0 && playerNum > players.Count)
		{
			ArrayList recruitablePlayers = FSSave.GetUnrecruitedPlayers();
			curRecruitable = Mathf.Min(playerNum, maxPlayers) - players.Count;

			if(curRecruitable > recruitablePlayers.Count)
			{
				int need = curRecruitable - recruitablePlayers.Count;
				for(int i = 0; i < need; i++)
				{
					FSPlayer player = new FSPlayer();	
					player.GenerateNew();
					FSSave.NewPlayer(player);
				}
			}
			recruitablePlayers = FSSave.GetUnrecruitedPlayers();

			for(int i = 0; i < curRecruitable; i++)
			{
				// The prefab is chosen by altNum. Recruitables are added first and take the lowest
				// indices.
				GameObject pl = Instantiate(playerPrefabs[((FSPlayer)recruitablePlayers[i]).altNum]);
				pl.GetComponent<PlayerSetup>().SetPlayer((FSPlayer)recruitablePlayers[i]);
				pl.GetComponent<CourtAI>().MyPlayer = (FSPlayer)recruitablePlayers[i];
				playerInstances.Add(pl);
			}

		}

		// Recruits above took only the capped slots that owned players leave.
		if(playerNum > maxPlayers)
			playerNum = maxPlayers;

		if(playerInstances.Count < playerNum)
		{
			int need = playerNum - playerInstances.Count;
			// Owned players fill the remaining capped slots, limited by how many the level has.
			for(int i = 0; i < need && i < players.Count; i++)
			{
				GameObject pl = Instantiate(playerPrefabs[((FSPlayer)players[i]).altNum]);
				pl.GetComponent<PlayerSetup>().SetPlayer((FSPlayer)players[i]);
				pl.GetComponent<CourtAI>().MyPlayer = (FSPlayer)players[i];
				playerInstances.Add(pl);
			}
		}


		for(int i = 0; i < playerInstances.Count; i++)
		{
			// Spawn points wrap by index. Instances past the spawn count are moved to idle spots
			// below.
			int spawnNum = i % playerSpawnPoints.Length;
			playerInstances[i].transform.position = playerSpawnPoints[spawnNum].position;
			CourtAI ai = playerInstances[i].GetComponent<CourtAI>();
			//Set Baskets
			ai.basket = baskets[i % 2];

			//Set Dunks
			if(dunkSpotsA != null && dunkSpotsA.Length != 0 && dunkSpotsB != null && dunkSpotsB.Length != 0)
			{
				// Sides alternate like baskets; with at least 3 entries, the spots are chosen by
				// altNum instead of side.
				if(i % 2 == 0)
				{
					if(dunkSpotsA.Length >= 3)
					{
						ai.dunkSpotA = dunkSpotsA[ai.MyPlayer.altNum];
						ai.dunkSpotB = dunkSpotsB[ai.MyPlayer.altNum];
						ai.dunkSpotC = dunkSpotsC[ai.MyPlayer.altNum];
					}
					else
					{
						ai.dunkSpotA = dunkSpotsA[0];
						ai.dunkSpotB = dunkSpotsB[0];
						ai.dunkSpotC = dunkSpotsC[0];
					}
				}
				else
				{
					if(dunkSpotsB.Length >= 3)
					{
						ai.dunkSpotA = dunkSpotsA[ai.MyPlayer.altNum];
						ai.dunkSpotB = dunkSpotsB[ai.MyPlayer.altNum];
						ai.dunkSpotC = dunkSpotsC[ai.MyPlayer.altNum];
					}
					else
					{
						ai.dunkSpotA = dunkSpotsA[1];
						ai.dunkSpotB = dunkSpotsB[1];
						ai.dunkSpotC = dunkSpotsC[1];
					}
				}
			}
			//Set sprint spots relative to side
			ai.sprintSpots = new GameObject[3];
			// Each spawn point owns three consecutive sprint spots. For example, spawnNum 2 uses
			// entries 6, 7 and 8.
			for(int j = 0; j < 3; j++)
			{
				ai.sprintSpots[j] = sprintSpots[spawnNum * 3 + j];
			}

			//Set acquire facing
			ai.acquireFacing = acquireFacing;

			//Set center court
			ai.centerCourt = centerCourt;

			//Setup highlight
			ai.highlightUnrecruited.SetActiveRecursively(!FSSave.OwnsPlayer(ai.MyPlayer));
			// The selection highlight is active only when the unrecruited marker is not, which
			// means only for owned players.
			ai.highlight.SetActiveRecursively(!ai.highlightUnrecruited.active);

			//Handle idle spots for excess players
			if(i >= playerSpawnPoints.Length)
			{
				// Idle spots wrap. With 4 spawn points and 3 idle spots, i = 8 gives 4, which
				// becomes 1.
				int idleIndex = i - playerSpawnPoints.Length;
				if(idleIndex >= idleSpots.Length)
					idleIndex = idleIndex % idleSpots.Length;

				ai.idleSpot = idleSpots[idleIndex];
				ai.gameObject.transform.position = ai.idleSpot.transform.position;
				ai.standInPlace = true;
			}
		}

		//Update save with proper value
		if(FSSave.GetCoach().numPlayerSlots < playerNum)
		{
			FSSave.GetCoach().numPlayerSlots = playerNum;
			FSSave.Save();
		}

}

	public void ResetPlayers()
	{

		for(int i = 0; i < playerInstances.Count; i++)
		{
			Destroy(playerInstances[i]);
		}
		playerInstances.Clear();
		SetPlayersDisplayed(curPlayerNum);
	}

	public void DeactivateAllPlayers()
	{
		for(int i = 0; i < playerInstances.Count; i++)
		{
			playerInstances[i].SetActiveRecursively(false);
		}
	}

	public void ActivateNeededPlayers()
	{
		for(int i = 0; i < playerInstances.Count; i++)
		{
			playerInstances[i].SetActiveRecursively(true);
		}
	}

	public int GetPlayerIndex(GameObject player)
	{
		// Returns -1 when the object is not one of the instances.
		int index = -1;
		for(int i = 0; i < playerInstances.Count; i++)
		{
			if(player == playerInstances[i])
			{
				index = i;
				break;
			}
		}
		return index;
	}

	public void PlayerTransfered(FSPlayer player)
	{
		// The transferred player is not used; the whole court is rebuilt from the save.
		ResetPlayers();
	}
}
