/*
 * Base class for every mission in the scene, pairing runtime flags (isActive, isVisible,
 * isComplete) with a saved FSMission record that Manager_Mission hands in through SetData.
 * Subclasses supply a type and react in OnMissionEvent. MissionComplete pays rewards, runs the end
 * behavior and unlocks, writes the record and resorts the manager's lists. Update checks the clock
 * each frame, expiring timed missions and reviving repeatable ones. Unlocks spread through
 * unlock_Mission, at completion and through CheckCompletedPrecursors on environment load.
 */
using UnityEngine;

public abstract class Mission : Recieves_Callback {

	/// <summary>
	/// Manager_Mission sizes its per-type counters by the number of these values and indexes them
	/// by each value. SortActiveMissions leaves NEW_CHAINSTARTER missions out of both the active
	/// and phone lists.
	/// </summary>
	public enum MissionType
	{
		CITY_BUILD,	
		CITY_REPAIR,
		COMPOSITE,
		COURT_BUILD,
		COURT_REPAIR,
		DUMMY,
		HARVEST,
		MINIGAME,
		RECRUIT,
		DEMOLISH,
		SOCIAL,
		PRACTICE,
		CITY_UPGRADE,
		TRANSFER,
		FANS,
		PURCHASE,
		GOTO_LEVEL,
		NEW_CHAINSTARTER,
		LOCATION_BUILD,
		COURT_BUILD_SPECIFC,
		CHALLENGE,
		ROSTER
	}
	
	/// <summary>
	/// Manager_Mission files a mission into its street, highschool, college and pro lists by this
	/// value; ALL and PRO_and_BELOW both put it into all four.
	/// </summary>
	public enum environments
	{
		ALL,
		STREET,
		HIGHSCHOOL,
		COLLEGE,
		PRO,
		HIGHSCHOOL_and_BELOW,
		COLLEGE_and_BELOW,
		PRO_and_BELOW
	}
	
	public enum missionCatagories
	{
		CITY_PLANNER,
		MOGUL,
		COACH,
		MAYOR
	}
	
	public string missionTitle = "MISSION TITLE";
	public string missionText = "MISSION DESCRIPTION";
	public bool isActive;
	public bool isVisible;
	public bool isComplete;
	
	/// <summary>
	/// Keeps an active mission off the manager's visibleMissions list while it still counts in
	/// activeMissions.
	/// </summary>
	public bool hideFromPhone;
	
	public int missionID;
	
	// defines environment mission is located
	// used by MissionManager to sort missions
	public environments environment; 
	
	// defines category for MENU WORLD display
	public missionCatagories catagory;
	
	
	
	// all missions to set visisble
	public Mission[] makeVisible_Mission;
	
	// all missions to unlock
	public Mission[] unlock_Mission;
	
	// all buildings to set visible
	public Building[] makeVisible_Building;
	
	// all buildings to unlock
	public Building[] unlock_Buidling;
	
	public int reward_Coin;
	public int reward_Cash;
	public int reward_Fans;
	
	public MissionBehavior startBehavior; // special behavior for when its activated
	public MissionBehavior endBehavior; // special behavior for when its complete
	public MissionBehavior onSelectBehavior; // special behavior for when its selected (optional: defaults to startBehavior)
	public bool doStartBehavior;
	
	public string uiIcon;
	
	/// <summary>
	/// Hours from start until willExpireAt; zero or less pushes willExpireAt 999 years out. Update
	/// only checks it when expirable is set.
	/// </summary>
	public float timeLimitHours;
	/// <summary>
	/// Hours after completion or expiry until a repeatable mission revives, shifted by a random
	/// amount up to repeatTimeVarience either way. For example, 12 with a variance of 2 gives 10 to
	/// 14 hours.
	/// </summary>
	public float reactivateTime;
	public bool repeatable;
	public float repeatTimeVarience;
	public bool expirable;
	protected System.DateTime willExpireAt;
	public System.DateTime willActivateAt; // assigned when mission expires
	
	protected FSMission myData;
	public FSMission MyData
	{
		// Falls back to the saved record for missionID when read while myData is unset.
		get
		{
			if( myData == null )
			{
				myData = FSSave.GetMission(missionID);
			}
			return myData;
		}
		set
		{
			myData = value;
		}
	}
	
	protected Manager_Mission mManager;
	private FSCoach coach;
	
	
	public abstract MissionType missionType{get;}
	public abstract void OnMissionEvent( MissionType mType, System.Object data );
	
	/// <summary>
	/// In the editor, color comes from the type and shape from the state: wire sphere when
	/// complete, solid sphere when active, solid cube when visible, wire cube otherwise. Green
	/// lines lead to unlocked missions, yellow to revealed ones, then blue, grey and red lines to
	/// the start, select and end behaviors.
	/// </summary>
	void OnDrawGizmos()
	{
		switch( missionType )
		{
		case MissionType.CITY_BUILD:
			Gizmos.color = Color.blue;
			break;
		case MissionType.CITY_REPAIR:
			Gizmos.color = Color.blue;
			break;
		case MissionType.COURT_BUILD:
		case MissionType.COURT_BUILD_SPECIFC:
			Gizmos.color = Color.cyan;
			break;
		case MissionType.COURT_REPAIR:
			Gizmos.color = Color.cyan;
			break;
		case MissionType.DEMOLISH:
			Gizmos.color = Color.blue;
			break;
		case MissionType.HARVEST:
			Gizmos.color = Color.red;
			break;
		case MissionType.MINIGAME:
			Gizmos.color = Color.yellow;
			break;
		case MissionType.RECRUIT:
			Gizmos.color = Color.green;
			break;
		default:
			Gizmos.color = Color.white;
			break;
		}
		
		if (isComplete) { 
			Gizmos.DrawWireSphere(transform.position,1);
		} else if (isActive) {
			Gizmos.DrawSphere(transform.position,1);
		} else if (isVisible) {
			Gizmos.DrawCube(transform.position, new Vector3(2,2,2));
		} else
			Gizmos.DrawWireCube(transform.position, new Vector3(2,2,2));
		
		Gizmos.color = Color.green;
		if (unlock_Mission != null && unlock_Mission.Length > 0) {
			foreach (Mission unlock in unlock_Mission) {
				Gizmos.DrawLine(transform.position, unlock.transform.position);
			}
		}
		Gizmos.color = Color.yellow;
		if (makeVisible_Mission != null && makeVisible_Mission.Length > 0) {
			foreach (Mission mission in makeVisible_Mission) {
				Gizmos.DrawLine(transform.position, mission.transform.position);
			}
		}

		if(startBehavior == null)
		{startBehavior = gameObject.GetComponentInChildren<MissionBehavior_Start>();}
		
		if(endBehavior == null)
		{endBehavior = gameObject.GetComponentInChildren<MissionBehavior_End>();}
		
		if(onSelectBehavior == null)
		{onSelectBehavior = startBehavior;}

		Gizmos.color = Color.blue;
		if(startBehavior != null)
		{Gizmos.DrawLine(transform.position, startBehavior.transform.position);}

		Gizmos.color = Color.grey;
		if(onSelectBehavior != null)
		{Gizmos.DrawLine(transform.position, onSelectBehavior.transform.position);}
		
		Gizmos.color = Color.red;
		if(endBehavior != null)
		{Gizmos.DrawLine(transform.position, endBehavior.transform.position);}
	}
	
	/// <summary>
	/// Caches the save's coach and the mission manager, fills missing behavior references from
	/// child components, and gives every child MissionBehavior this mission and its ID.
	/// </summary>
	public virtual void Start () {
		
		coach = FSSave.Data.coach;
		
		mManager = (Manager_Mission)FindObjectOfType(typeof(Manager_Mission));
		
		if(startBehavior == null)
		{startBehavior = gameObject.GetComponentInChildren<MissionBehavior_Start>();}
		
		if(endBehavior == null)
		{endBehavior = gameObject.GetComponentInChildren<MissionBehavior_End>();}
		
		if(onSelectBehavior == null)
		{onSelectBehavior = startBehavior;}
		
		MissionBehavior[] behaviors = gameObject.GetComponentsInChildren<MissionBehavior>();
		
		for(int i = 0; i < behaviors.Length; i++)
		{
			behaviors[i].InitializeMissionBehavior(missionID, this);
		}
	}
	
	void Update() 
	{
		// Only a mission whose record is active and that is expirable can expire, once the local
		// clock passes willExpireAt.
		if(myData != null && myData.active)
		{
			if ( this.expirable ) {
				if(System.DateTime.Now.CompareTo(this.willExpireAt)>0)
				{
					Debug.Log("Mission Expired - ID " + missionID);
					MissionExpired();
				}
			}
		}
		else if(myData != null)
		{
			if(myData.active == false || this.isActive == false)
			{
				if(myData.completed == true || this.isComplete == true || myData.expired)
				{
					// Reactivation needs a completed or expired mission that is repeatable and
					// whose willActivateAt has passed.
					if(this.repeatable)
					{
						if(System.DateTime.Now.CompareTo(this.willActivateAt)>0)
						{
							// reactivate
							Debug.Log ("Activate!");
							// The flags are set first because ResetMissionData builds the fresh
							// record from them, so the mission restarts active with empty progress
							// and a new start time. The manager's lists and the menu count are
							// refreshed before saving.
							isComplete = false;
							isActive = true;
							isVisible = true;
							ResetMissionData();
							Manager_Game.mManager.SortActiveMissions();
							((MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]).UpdateMissionNumber();
							if(doStartBehavior && startBehavior!=null)
							{startBehavior.DoBehavior();}
							FSSave.Save();
						}
					}
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Unlocks the mission. Making it visible and active
	/// </summary>
	
	public virtual void UnlockMission()
	{
		isVisible = true;
		isActive = true;
		if(doStartBehavior && startBehavior!=null)
		{startBehavior.DoBehavior();}
		
		// A mission without a saved record, or a locked or expired one, gets a fresh record as a
		// load makes it, so its time limit runs from now and myData is never null.
		FSMission saved = FSSave.GetMission(missionID);
		// This parses as saved == null || (!saved.active && !saved.completed), so an active or
		// completed record is only marked active and keeps its data.
		if(saved == null || !saved.active && !saved.completed)
		{
			SetData(null);
		}	
		else
		{
			saved.active = true;
		}
		myData = FSSave.GetMission(missionID);
	}
	
	public virtual void SelectMission()
	{
		onSelectBehavior.DoBehavior();
	}
	
	
	public virtual void DisableMission()
	{
		isActive = false;
	}
	
	public virtual void MakeMissionVisible()
	{
		isVisible = true;
	}
	
	public void Initialize() 
	{
	}
	
	// sets the mission data for this instance
	// sets the data in the Mission Data Manager list.
	// adds new mission date if mission ID is not in list
	public virtual void SetData(FSMission m)
	{
		myData = m;
		// With a record, the flags come from it and NEW_CHAINSTARTER missions are forced active.
		// The record goes to FSSave.AddMission if no save entry has this ID. Then the timer is
		// set: willExpireAt for a running mission, or willActivateAt with random spread for an
		// expired repeatable one.
		if(m!=null)
		{
			bool inList = false;

			// make sure game object is in m data list
			foreach(FSMission d in FSSave.Data.missions)
			{
				if(d.missionID == this.missionID)
				{
					inList = true;
					break;
				}
			}
			
			isActive = m.active;
			if(missionType == MissionType.NEW_CHAINSTARTER)
			{
				isActive = true;
			}
			isComplete = m.completed;

			if(!inList)
			{FSSave.AddMission(MyData);}

			if( !m.expired && !m.completed )
			{
				if( timeLimitHours > 0 )
				{
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(this.timeLimitHours);
				}
				else
				{
					willExpireAt = myData.startedAt.AddYears(999);
				}
			}
			else if(m.expired && repeatable)
			{
				willActivateAt = FSUtility.ConvertToLocalTime(myData.expiredAt).AddHours(this.reactivateTime + Random.Range(-repeatTimeVarience,repeatTimeVarience));
			}
		}
		else
		{
			// Without a record, a fresh one is built from the current flags with empty progress.
			// If the save list already holds an entry for this ID, it is replaced at the same
			// index; otherwise the new record is added.
			FSMission mData = null;
			foreach(FSMission d in FSSave.Data.missions)
			{
				if(d.missionID.Equals(missionID))
				{
					mData = d;
					break;
				}
			}
			
			myData = new FSMission();
			myData.active = isActive;
			myData.completed = isComplete;
			myData.expired = false;
			myData.missionID = this.missionID;
			myData.startedAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.expiredAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
			myData.progress = new System.Object[0];
			if( isActive )
			{
				myData.startedAt = System.DateTime.Now;
				if( timeLimitHours > 0 )
				{
					willExpireAt = FSUtility.ConvertToLocalTime(myData.startedAt).AddHours(this.timeLimitHours);
				}
				else
				{
					willExpireAt = myData.startedAt.AddYears(999);
				}
			}
			
			if(mData==null)
			{
				FSSave.AddMission(MyData);
			}
			else
			{
				FSSave.Data.missions[FSSave.Data.missions.IndexOf(mData)] = myData;
			}
		}
		
	}
	
	public void ResetMissionData()
	{
		// The flags are set before SetData(null) because the fresh record copies them, giving an
		// active, incomplete mission.
		isActive = true;
		isComplete = false;
		SetData(null);
	}
	
	/// <summary>
	/// Completes the mission. Disable mission, but is still "visible" 
	/// in mission log
	/// </summary>
	public void MissionComplete()
	{
		coach = FSSave.Data.coach;
		myData.completed = true;
		// Rewards are paid here only when no badge behavior sits among the children.
		if( gameObject.GetComponentInChildren<MissionBehavior_MissionBadge>() == null && gameObject.GetComponentInChildren<MissionBehavior_End_MissionBadge>() == null )
		{
			Debug.Log("Mission Complete: Collecting Rewards " + missionID );
			coach.CollectCoins( reward_Coin );
			coach.CollectCash( reward_Cash );
			coach.CollectFans(reward_Fans);
			((StatStrip)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.STAT_STRIP)[0]).RefreshValues();
		}
		Manager_UI ui = Manager_Game.uiManager;
		
		// if theres a reward signal send it
		if(endBehavior != null)
		{
			endBehavior.DoBehavior();
		}
		
		// Unlocks likewise run here only without a MissionBehavior_DoUnlocks child; passing false
		// leaves saving to the save below.
		if(gameObject.GetComponentInChildren<MissionBehavior_DoUnlocks>()==null)
		{
			DoUnlocks(false);
		}

		isComplete = true;
		isActive = false;
		
		if(repeatable)
		{
			// Counted from now, the completion time that expiredAt is set to below.
			willActivateAt = System.DateTime.Now.AddHours(this.reactivateTime + Random.Range(-repeatTimeVarience,repeatTimeVarience));
			Debug.Log("Mission: setting reactive Time for mission " + missionID + "- " + willActivateAt.ToString());
		}
		if(FSSave.GetMission(missionID) == null)
		{
			FSSave.AddMission(myData);
		}
		// update mission save data
		FSMission m = FSSave.GetMission(missionID);
		// The record is marked expired as well as completed, so a later load through the base
		// SetData computes willActivateAt from expiredAt for a repeatable mission.
		m.expired = true;
		m.completed = true;
		m.active = false;
		m.expiredAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
		myData = m;
		FSSave.Save();
		
		// Resorting after the save drops this now-inactive mission from the manager's active and
		// phone lists.
		this.mManager.SortActiveMissions();
		((MenuWorld)Manager_UI.GetUIElement(
			UI_Element.UI_ElementTypes.MENU_WORLD)[0]).UpdateMissionNumber();
	}
	
	/// <summary>
	/// Unlocks and reveals the linked missions and buildings. Each building is keyed by the stable
	/// hash of its name and added to the saved set and the builder's list only if missing; then the
	/// builder's list is rebuilt. Saving and resorting happen only when save is true.
	/// </summary>
	public void DoUnlocks(bool save)
	{
		foreach(Mission m in unlock_Mission)
		{
			m.UnlockMission();
		}
		if(unlock_Mission!=null&&unlock_Mission.Length>0)
		{
			((MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]).ShowMessageNotifier(true);
		}
		
		foreach(Mission m in makeVisible_Mission)
		{
			m.MakeMissionVisible();
		}
		foreach(Building b in unlock_Buidling)
		{
			if(!FSSave.CheckUnlockedBuilding(b.buildingName.StableHashCode()))
			{
				FSSave.AddUnlockedBuilding( b.buildingName.StableHashCode() );
				if( !Manager_Game.builder.UnlockedBuildings.Contains( b ) )
				{
					Manager_Game.builder.UnlockedBuildings.Add( b );
				}
			}
		}
		foreach(Building b in makeVisible_Building)
		{
			b.isVisible = true;
		}
		Manager_Game.builder.BuildUnlockedBuildingList();
		if(save)
		{
			FSSave.Save();
			this.mManager.SortActiveMissions();
		}
	}
	
	/// <summary>
	/// Runs the start behavior of each linked mission without unlocking it.
	/// </summary>
	public void DoUnlockStart()
	{
		for(int i = 0; i < unlock_Mission.Length; i++)
		{
			if(unlock_Mission[i].startBehavior!=null)
			{
				unlock_Mission[i].startBehavior.DoBehavior();
			}
		}
	}
	
	public void MissionExpired()
	{
		// Progress is left untouched here; revival through ResetMissionData starts a new record.
		myData.expired = true;
		if(repeatable)
		{
			willActivateAt = System.DateTime.Now.AddHours(this.reactivateTime + Random.Range(-repeatTimeVarience,repeatTimeVarience));
		}
		myData.completed = false; // in order to repeat mission
		myData.expiredAt = FSUtility.ConvertToUTCTime(System.DateTime.Now);
		// Inactive, so Update stops expiring it and waits for willActivateAt instead.
		myData.active = false;
		isActive = false;
		mManager.SortActiveMissions();
		((MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0]).UpdateMissionNumber();
		FSSave.Save();
	}
	
	public virtual float GetProgressValue()
	{
		return 1.0f;
	}
	
	public virtual string GetProgressString()
	{
		return "MISSION INCOMPLETE";
	}
	
	public override void OnCallback()
	{
		
	}
	
	public override void OnCallback(int playerChoice)
	{
		
	}

	/// <summary>
	/// Unlocks this mission if it is neither complete nor active and at least one precursor is
	/// complete. For example, with precursors A and B, A being complete is enough.
	/// </summary>
	public void CheckCompletedPrecursors( Mission[] precursorMissions)
	{
		if(!this.isComplete && !this.isActive)
		{
			foreach( Mission m in precursorMissions)
			{
				if(m.isComplete)
				{
					Debug.Log("Mission: Precursor Check unlocking Mission " + this.missionID);
					this.UnlockMission();
					break;
				}
			}
		}
	}
}
