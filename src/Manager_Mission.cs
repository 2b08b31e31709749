using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mission Manager. Handles sorting of missions, distributing mission events
/// </summary>
public class Manager_Mission : MonoBehaviour {

	public Manager_Game manager;
	
	public static Manager_Mission instance;
	
	
	
	public List<Mission[]> missionList;
	
	/// <summary>
	/// Four slots indexed by Manager_Game.currentEnvironment: 0 street, 1 highschool, 2 college, 3
	/// pro.
	/// </summary>
	public Mission[][] AllMissions; // missions set into Environment Levels(4)
	
	private Mission[] allMissionsInGame; // all missions in the world
	
	public Mission[] currentEnvironmentMissions; // all missions in the current environment
	
	public Mission[] activeMissions; // missions that are started and not complete
	public Mission[] visibleMissions; // started, incomplete missions of all environments shown on the phone
	
	/// <summary>
	/// Maps a mission ID to every mission that lists it in unlock_Mission; any one of them being
	/// complete can unlock it.
	/// </summary>
	private Dictionary<int, List<Mission>> precursorListing;
	
	private MenuMissions menu;
	private MissionComplete badge;
	
	public GameObject locationTag; // tag used to point to a specific object of environment
								   // not a pointer between environments (use the world map pointer for that)
	
	private int missionCount;
	
	private bool loaded;
	
	private int[] missionCatCounts; // active missions of the current environment per MissionType, set in SortActiveMissions
	
	public bool Loaded
	{
		get{return loaded;}
		set{loaded = value;}
	}
	
	MissionNumber[] numbers;
	
	void Start () {
		DontDestroyOnLoad(this);
		instance = this;
		
		// diction used to look up mission to unlock with ID key
		precursorListing = new Dictionary<int, List<Mission>>();
		
		// set level environment missions
		AllMissions = new Mission[4][];
		
		// find all missions in the world
		Mission[] all = (Mission[])FindObjectsOfType(typeof(Mission));
		allMissionsInGame = all;
		// lists to hold missions in each individual environment
		List<Mission> street = new List<Mission>();
		List<Mission> highschool =  new List<Mission>();
		List<Mission> college =  new List<Mission>();
		List<Mission> pro =  new List<Mission>();
		
		// go through all missions, 
		// adding missions into precursor listing and into environment lists
		foreach(Mission precursor in all)
		{
			foreach(Mission m in precursor.unlock_Mission)
			{
				// A mission unlocked by several precursors gathers all of them under its single ID
				// key.
				if(precursorListing.ContainsKey(m.missionID))
				{
					precursorListing[m.missionID].Add(precursor);
				}
				else
				{
					List<Mission> newPrecList = new List<Mission>();
					newPrecList.Add(precursor);
					precursorListing.Add(m.missionID, newPrecList);
				}
			}
			
			
			switch(precursor.environment)
			{
			// ALL and PRO_and_BELOW land in all four lists, so the same mission object is shared
			// across environments.
			case Mission.environments.ALL:
				street.Add(precursor);
				highschool.Add(precursor);
				college.Add(precursor);
				pro.Add(precursor);
				break;
			case Mission.environments.STREET:
				street.Add(precursor);
				break;
			case Mission.environments.HIGHSCHOOL:
				highschool.Add(precursor);
				break;
			case Mission.environments.HIGHSCHOOL_and_BELOW:
				street.Add(precursor);
				highschool.Add(precursor);
				break;
			case Mission.environments.COLLEGE:
				college.Add(precursor);
				break;
			case Mission.environments.COLLEGE_and_BELOW:
				street.Add(precursor);
				highschool.Add(precursor);
				college.Add(precursor);
				break;
			case Mission.environments.PRO:
				pro.Add(precursor);
				break;
			case Mission.environments.PRO_and_BELOW:
				street.Add(precursor);
				highschool.Add(precursor);
				college.Add(precursor);
				pro.Add(precursor);
				break;
			}
		}
		
		AllMissions[0] = street.ToArray();
		AllMissions[1] = highschool.ToArray();
		AllMissions[2] = college.ToArray();
		AllMissions[3] = pro.ToArray();
		
		// Mission data must be loaded before the progress unlock checks below read completion
		// flags.
		LoadMissionData();
		
		// CHECK IF PLAYER HAS UNLOCKED DESTROY THROUGH PROGRESS
		if(FSSave.GetMission(8)!=null && FSSave.GetMission(8).completed)
		{
			UserActionLock.UnlockAction(UserActionLock.UserAction.DESTROY);
		}
		// CHECK IF PLAYER HAS UNLOCKED MENU COURT THROUGH PROGRESS
		if(FSSave.GetMission(3)!=null && FSSave.GetMission(3).completed)
		{
			UserActionLock.UnlockAction(UserActionLock.UserAction.OPEN_MENUCOURT);
		}
		
		CheckBuildingUnlocks();
		
		manager = (Manager_Game)FindObjectOfType(typeof(Manager_Game));
		Manager_Game.RegisterManager(Manager_Game.ManagerType.MISSIONS, this);
		// Parenting under the game manager also puts this object where SendMissionMessage reaches
		// its children.
		transform.parent = manager.transform;
	}
	
	public void OnEnvironmentLoad()
	{
		// Must run after Start has filled AllMissions, or this index throws.
		currentEnvironmentMissions = AllMissions[(int)Manager_Game.currentEnvironment];
		
		if ( !FSSave.Data.getLevelFirstSeen( (int)Manager_Game.currentEnvironment ) ) {
			foreach(Mission m in currentEnvironmentMissions)
			{
				if(m.gameObject.GetComponentInChildren<MissionBehavior_FirstMissionInLevel>()!=null)
				{
					m.gameObject.GetComponentInChildren<MissionBehavior_FirstMissionInLevel>().DoBehavior();
				}
			}
		}
		
		// Data is reloaded so each mission's state matches the save before precursor checks read
		// isComplete.
		LoadMissionData();
		
		// go through all missions, 
		// message unlocked missions that their precursors are complete
		// and to unlock themselves
		foreach(Mission m in currentEnvironmentMissions)
		{
			if(precursorListing.ContainsKey(m.missionID))
			{
				// Locked missions whose precursors are already done unlock here, catching missions
				// added after the player passed them.
				m.CheckCompletedPrecursors(precursorListing[m.missionID].ToArray());
			}
		}
		// The active list is rebuilt only after unlocks, so missions unlocked above receive
		// events.
		SortActiveMissions();
		FSSave.Save();
	}
	
	private void CheckBuildingUnlocks()
	{
		bool newUnlock = false;
		foreach(Mission m in allMissionsInGame)
		{
			if(m.isComplete)
			{
				foreach(Building b in m.unlock_Buidling)
				{
					// Keyed by the hash of buildingName, as DoUnlocks and every reader key them.
					if(!FSSave.CheckUnlockedBuilding(b.buildingName.StableHashCode()))
					{
						FSSave.AddUnlockedBuilding(b.buildingName.StableHashCode());
						newUnlock = true;
					}
				}
			}
		}
		
		// Saves only when something changed, avoiding a write on every start.
		if(newUnlock)
		{
			FSSave.Save();
		}
	}
	
	// load mission data from FSSave
	private void LoadMissionData()
	{
		// load mission data for all missions
		ArrayList missionData = FSSave.GetMissions();
		foreach(Mission mission in allMissionsInGame)
		{
			FSMission savedMission = null;
			foreach(FSMission record in missionData)
			{
				// Missions with no saved record get null, which SetData treats as a fresh mission.
				if(mission.missionID == record.missionID)
				{
					savedMission = record;
					break;
				}	
			}
			
			mission.SetData(savedMission);
		}
		
		
		// CHECK SCHOOL LV UNLOCKED MISSION
		// fix for adding lv2 unlock mission
		// will check if player has already unlocked highschool lv
		// if so, check if lv2 unlock is complete, if not then make highschool lv3
		if(FSSave.GetLevelReached() < 3)
		{
			if(IsMissionComplete(13002))
			{
				FSSave.SetLevelReached(3);
			}
		}
		
	}
	
	public void SortActiveMissions()
	{
		List<Mission> currEnv = new List<Mission>();
		List<Mission> all = new List<Mission>();
		missionCatCounts = new int[System.Enum.GetValues(typeof(Mission.MissionType)).Length];

		// go through current level missions , add to
		// active missions list
		foreach( Mission m in currentEnvironmentMissions )
		{
			// Chain starters are always active but are left out so they never show as missions to
			// the player.
			if(m.isActive && !m.isComplete && m.missionType != Mission.MissionType.NEW_CHAINSTARTER)
			{
				currEnv.Add( m );
				missionCatCounts[(int)m.missionType]++;
			}
		}

		// go through all missions, add to visible missions list
		foreach( Mission m in allMissionsInGame )
		{
			// Covers every environment, unlike activeMissions, and also honours hideFromPhone.
			if(m.isActive && !m.isComplete && m.missionType != Mission.MissionType.NEW_CHAINSTARTER && !m.hideFromPhone)
			{
				all.Add( m );
			}
		}
		
		activeMissions = currEnv.ToArray();
		visibleMissions = all.ToArray();
	}
	
	private void UpdateMissionLevels()
	{
	}
	
	/// <summary>
	/// Send a mission event to Mission Manager. All active missions will recieve this event
	/// </summary>
	/// <param name="mType">MissionType event is targeting</param>
	/// <param name="data">Data to send to all missions listening</param>
	public void SendMissionEvent( Mission.MissionType mType, System.Object data = null)
	{
		// Only active missions of the current environment hear events; missions elsewhere do not
		// progress.
		foreach(Mission m in activeMissions)
		{
			m.OnMissionEvent(mType, data);
		}
	}
	
	public void SendMissionMessage( string message, System.Object val )
	{
		// Includes this object's own Transform, so the message also reaches the manager itself.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in transforms)
		{
			if(val != null)
			{ t.gameObject.SendMessage(message, val, SendMessageOptions.DontRequireReceiver);}
			else
			{ t.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);}
		}
	}
	
	public void CompleteMission(Mission m)
	{
		m.MissionComplete();
	}
	
	public void ShowMissionCompletion()
	{
	}
	
	public bool IsMissionComplete(int missionID)
	{
		// All missions, since the active list never holds a completed one.
		foreach(Mission m in allMissionsInGame)
		{
			if(m.missionID == missionID)
				return m.MyData.completed;
		}
		return false;
	}
	
	/// <summary>
	/// Sort the missions. Places active and completed missions at the front of the list in
	/// activeMissionList.
	/// </summary>
	private void SortMissions()
	{
		int i,j;
		i = 0;
		j = activeMissions.Length -1;
		// Two-pointer partition: incomplete missions move to the front and completed to the back,
		// in place and not stable.
		while( (i < j) && ( j > 0 && i < activeMissions.Length) )
		{
			if(activeMissions[i].MyData == null ||  activeMissions[j].MyData == null)
			{
				return; // active Mission list hasnt been set yet
			}
			if( activeMissions[i].MyData.completed && !activeMissions[j].MyData.completed)
			{
				Mission temp = activeMissions[i];
				activeMissions[i] = activeMissions[j];
				activeMissions[j] = temp;
				
				i++;
				j--;
			}
			else 
			{
				if( activeMissions[i].MyData.completed == false )
				{
					i++;
				}
				if( activeMissions[j].MyData.completed == true )
				{
					j--;
				}
			}
		}
	}

	public int GetMissionCountCategory(Mission.MissionType type)
	{
		return missionCatCounts[(int)type];
	}
	
	private bool lockDisplay;
	public void LockDisplay( bool lockIt )
	{
		lockDisplay = lockIt;
	}
	
	public void PlaceLocationTag( Vector3 point )
	{
		locationTag.transform.position = point;
		locationTag.SetActiveRecursively(true);
	}
	public void HideLocationTag()
	{
		if(locationTag)
		{
			locationTag.SetActiveRecursively(false);
		}
	}
	
	public Mission GetMissionInEnvironment(int id)
	{
		for(int i = 0; i < currentEnvironmentMissions.Length; i++)
		{
			if(currentEnvironmentMissions[i].missionID == id)
			{
				return currentEnvironmentMissions[i];
			}
		}
		return null;
	}
	
	private List<Mission> curCompletedList;
	public List<Mission> CurCompletedList {
		get {
			return curCompletedList;
		}
		set {
			curCompletedList = value;
		}
	}
	
	public static void Cheat_CompleteMission(int id)
	{
		if(instance != null)
		{
			// Throws if no mission has this ID, since the lookup returns null.
			instance.GetMission_FromAll(id).MissionComplete();
		}
	}
	
	private Mission GetMission_FromAll(int id)
	{
		for(int i = 0; i < allMissionsInGame.Length; i++)
		{
			if(allMissionsInGame[i].missionID == id)
			{
				return allMissionsInGame[i];
			}
		}
		return null;
	}
}
