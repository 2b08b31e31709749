/*
 * Places buildings on grid cells, both from the save and by the player, and tracks which prefabs
 * are visible and unlocked. When an environment loads, OnEnvironmentLoad clears destroyable
 * buildings baked into the scene. On a first visit it first runs them through SetData and
 * CompleteBuildPreplaced and saves. It then rebuilds the unlocked lists and instantiates each
 * saved building onto the Placement whose cellID matches. Player building goes startBuilding, then
 * SetCurPlacementID, then AcceptBuildingPosition, which calls build to spend currency, save and
 * close the cell. The selection fields activeBuilding, activeBuildingID, curPlacementID and
 * curPlacement are set and reset together, and a disabled Placement collider marks a cell as
 * occupied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Builder : MonoBehaviour
{
		public GameObject[] availableBuildings;
		/// <summary>
		/// Holds Building components taken from availableBuildings prefabs, not placed instances;
		/// BuildUnlockedBuildingList recreates it.
		/// </summary>
		private ArrayList unlockedBuildings;
		private ArrayList visibleBuidlings;
		/// <summary>
		/// Set to the StableHashCode of the prefab's buildingName by startBuilding, and set to -1
		/// after build or cancel.
		/// </summary>
		private int activeBuildingID;
		private GameObject activeBuilding;
		private Manager_UI uiManager;
		private StatStrip stats;
		public GameObject constructionPrefab;
		public GameObject coinCollectPrefab;
		private Ray ray;
		private RaycastHit rayHit;
		/// <summary>
		/// Start sets this to (1000, 0.1, 1000); a newly started building waits there until a
		/// placement parents it.
		/// </summary>
		private Vector3 startPos;
		private bool hasHouse;
		private Building house;
		private Placement curPlacement;
		public Vector3 placementZoomOffset;
		public int[] availablePlacements;
		/// <summary>
		/// When true, SetCurPlacementID accepts only cell IDs listed in availablePlacements.
		/// </summary>
		private bool placementsLocked;
		private List<Building> buildingList;
		private BuildingInfo buildingInfo;
		private bool acceptMode;
		private bool advanceTutorial;
		/// <summary>
		/// Filled both by RegisterPlacement and by BuildPlacementsArray, which clears it and
		/// rescans the scene.
		/// </summary>
		private ArrayList placements = new ArrayList();
		private float rayLength = 300f;
		/// <summary>
		/// -1 means no cell has been chosen for the active building.
		/// </summary>
		private int curPlacementID = -1;

		// Returns the current active building the builder is selecting.
		public GameObject ActiveBuilding {
				get { return activeBuilding; }
				set { activeBuilding = value; }
		}

        public bool PlacementsLocked
        {
            get { return placementsLocked; }
            set { placementsLocked = value; }
        }
		
		public ArrayList UnlockedBuildings {
				get { return unlockedBuildings; }
				set { unlockedBuildings = value; }
		}
		
		public ArrayList VisibleBuildings {
				get { return visibleBuidlings; }
				set { visibleBuidlings = value; }
		}

        public bool AcceptMode
        {
            get { return acceptMode; }
            set { acceptMode = value; }
        }
		
		public bool AdvanceTutorial {
				get { return advanceTutorial; }
				set { advanceTutorial = value; }
		}

		public Building[] GetBuildingsInLevel ()
		{
			return buildingList.ToArray();
		}

		// Use this for initialization
		void Start ()
		{
			startPos.x = 1000f;
			startPos.y = 0.1f;
			startPos.z = 1000f;

			if (buildingList == null)
			{
				buildingList = new List<Building>();
			}

			buildingInfo = (BuildingInfo)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0];
		}
		
		/// <summary>
		/// ProccessPreplacedBuildings runs first so that, on a first visit, its save happens before
		/// PlaceBuildings reads FSSave.BuildingCount.
		/// </summary>
		public void OnEnvironmentLoad(){
            if (uiManager == null)
            {
                uiManager = Manager_Game.uiManager;
            }
            ProccessPreplacedBuildings();
			BuildUnlockedBuildingList();
			PlaceBuildings();
			FSSave.SaveLocal();
		}

        public void ProccessPreplacedBuildings()
        {
            

            Building[] buildings = (Building[])GameObject.FindObjectsOfType(typeof(Building));

			if (buildingList == null)
			{
				buildingList = new List<Building>();
			}

            // The first-visit branch runs only when this environment's levelFirstSeen flag is
            // false and the save holds no buildings; otherwise destroyable scene buildings are
            // simply removed, because PlaceBuildings respawns them from the save.
            if (!FSSave.Data.levelFirstSeen[(int)Manager_Game.currentEnvironment] && FSSave.BuildingCount() == 0)
            {
                foreach (Building b in buildings)
                {
                    // if the building is destroyable delete it and register it with the game
                    if (b.destroyable)
                    {
                        // The cell ID is read from the Placement on the parent object, so a
                        // destroyable preplaced building must be a direct child of a Placement.
                        int id = b.transform.parent.gameObject.GetComponent<Placement>().cellID;
                        // The ID is the name hash, the same key used to match prefabs elsewhere;
                        // both timestamps are set to now.
                        b.SetData(b.buildingName.StableHashCode(), id, DateTime.Now, DateTime.Now, true, b.buildingState);
                        b.enabled = true;
                        b.CompleteBuildPreplaced();
                        Destroy(b.gameObject);
                    }
                }
                FSSave.SaveLocal();
            }
            else
            {
                foreach (Building b in buildings)
                {
                    // if the building is destroyable delete it
                    if (b.destroyable)
                    {
                        // spawning from the save file
                        Destroy(b.gameObject);
                    }
                }
            }
        }
		
		private void PlaceBuildings(){
			int numBuildings = FSSave.BuildingCount();
			// Placements are rescanned first so cell IDs belong to the environment just loaded.
			BuildPlacementsArray();

			for (int i = 0; i < numBuildings; i++){
				GameObject building = null;
				FSBuilding b = FSSave.BuildingAt(i);
				// Each saved buildingID is matched against prefab name hashes and the first match
				// is used; a record with no matching prefab is skipped.
				for (int j = 0; j < availableBuildings.Length; j++){
					if (availableBuildings[j].GetComponent<Building>().buildingName.StableHashCode() == b.buildingID){
                        building = GameObject.Instantiate(availableBuildings[j]);
                    	break;
					}
				}
				if (building == null){
					continue;
				}
				bool assigned = false;
                foreach (Placement p in placements)
                {
                    if (p.cellID == b.placementID)
                    {
				        // A disabled collider means an earlier record already filled this cell.
				        // Removing the record shifts later records down, so i and numBuildings are
				        // decremented to revisit the same index: with records 0 to 4 and a
				        // duplicate at 2, index 2 next holds the former record 3 and the count
				        // becomes 4.
				        if (!p.GetComponent<Collider>().enabled){
							Debug.Log("Multiple buildings found at placement cell "+p.cellID+". Deleting redundant buildings");
							FSSave.Data.buildings.Remove(b);
							i--;
							numBuildings--;
						}else{
			                building.transform.parent = p.gameObject.transform;
			                building.transform.localPosition = Vector3.zero;
			                Building placedBuilding = building.GetComponent<Building>();
			                placedBuilding.InitCamera();
			                placedBuilding.SetData(b);
							
							//Additional Build() code to clear placement
							p.GetComponent<Collider>().enabled = false;
			                assigned = true;
							buildingList.Add(placedBuilding);
						}
                        break;
                    }
                }
                // Reached when no cell matched or the cell was a duplicate, so the spawned
                // instance is discarded.
                if (!assigned)
                {
                    GameObject.Destroy(building);
                }
        	}
		}
		
		
		/// <summary>
		/// Returns 0 on success, 1 if a building is already selected, 2 if no prefab's name hash
		/// equals buildingId, and 3 if the coach lacks coins or cash. The search has no break, so
		/// the last matching prefab wins.
		/// </summary>
		public int startBuilding(int buildingId, bool noCoach){
			if (activeBuilding != null) {
				return 1; // there is already a building selected
			}
			
			int availId = -1;
					
			for (int i = 0; i < availableBuildings.Length; i++) {
				if (availableBuildings [i].GetComponent<Building>().buildingName.StableHashCode() == buildingId) {
					availId = i;
				}
			}
            if (availId <0)
            {
                return 2; // where is that building!?!?!?
            }
			
			

			// This only checks the balance; build does the spending, and the same noCoach flag
			// skips both steps.
			if(!noCoach)
			{
				if (availableBuildings [availId].GetComponent<Building>().buildingCurrency == Building.Currency.COINS){ // check the coins
					if (FSSave.GetCoach().GetCoins() < availableBuildings [availId].GetComponent<Building>().buildingCost) {
						return 3; // more money plz
					}
				}else{
					if (FSSave.GetCoach().GetCash() < availableBuildings [availId].GetComponent<Building>().buildingCost) {
						return 3; // more money plz
					}
				}
			
			}

			activeBuilding = GameObject.Instantiate (availableBuildings [availId]);
			activeBuilding.transform.position = startPos;
			activeBuildingID = buildingId;
			
			/* If a placement triggered this event, associate that placement with the building */
			if (curPlacement != null) {
				// The rotation matches the one SetCurPlacementID applies, so the building looks
				// the same whichever path chose the cell.
				activeBuilding.transform.parent = curPlacement.transform;
				activeBuilding.transform.localPosition = Vector3.zero;
				activeBuilding.transform.localRotation = Quaternion.LookRotation (Vector3.up);
			}


			if (buildingList == null)
			{
				buildingList = new List<Building>();
			}
			return 0;
		}
		
		/// <summary>
		/// Clearing the selection lets startBuilding proceed again, since it returns 1 while
		/// activeBuilding is set.
		/// </summary>
		public void cancelBuilding(){
			if (activeBuilding == null) { //Nothing is selected
				return;
			}
			GameObject.Destroy (activeBuilding.gameObject);
			activeBuildingID = -1;
			activeBuilding = null;
			curPlacementID = -1;
			curPlacement = null;
		}
		
		// Destroys the given building
		public void DestroyBuilding(Building currentBuilding){
			if (currentBuilding){
				// The LOCATION_BUILD event gets the building's data before FSSave.RemoveBuildingAt
				// is passed its placementID.
				Manager_Game.mManager.SendMissionEvent(Mission.MissionType.LOCATION_BUILD, currentBuilding.GetData());
				FSSave.RemoveBuildingAt(currentBuilding.GetData().placementID);
				if (buildingList.Contains(currentBuilding))
				{
					buildingList.Remove(currentBuilding);
				}
				Manager_Game.mManager.SendMissionEvent(Mission.MissionType.DEMOLISH, currentBuilding);
				
				if (currentBuilding.constructionInstance != null){
					Destroy(currentBuilding.constructionInstance);
				}
                currentBuilding.DestroyBuidling();
				Destroy(currentBuilding.gameObject);
				FSSave.Save();
			}
		}
		
		/// <summary>
		/// This overload works on activeBuilding. It removes it from buildingList and removes its
		/// save record by data before destroying it, and it sends no mission events.
		/// </summary>
		public void DestroyBuilding(){
			if (activeBuilding){
				if (buildingList.Contains(activeBuilding.GetComponent<Building>()))
				{
					buildingList.Remove(activeBuilding.GetComponent<Building>());
				}
				Building currentBuilding = activeBuilding.GetComponent<Building>();
				FSSave.RemoveBuilding(activeBuilding.GetComponent<Building>().GetData());
				currentBuilding.DestroyBuidling();
				Destroy(activeBuilding);
			}
		}

		// Checks with the save file to build a new building.
		private void build (bool noCoach)
		{
			// Instanciates the "Under construction" sign at the building.
			Building building = activeBuilding.GetComponent<Building> ();
            // A construction sign is spawned at the building's pose and rotated 90 degrees about
            // the x axis.
            building.constructionInstance = GameObject.Instantiate(constructionPrefab, activeBuilding.transform.position, activeBuilding.transform.rotation);
			building.constructionInstance.transform.Rotate (Vector3.right, 90);

			building.InitCamera();
			building.ActivateCam();
			// Building.anyZoomed is a static flag, set here because the new building's camera was
			// just activated.
			Building.anyZoomed = true;
			
			// Re-enable the building's own collider.
			activeBuilding.GetComponent<Collider>().enabled = true;
			GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.BUILDING, "BUILT Buidling", building.buildingType.ToString(), 1);
            Debug.Log("Builder: Analytic logged");

			// The currency is chosen by buildingCurrency, the same field startBuilding checked, so
			// the charge matches the earlier balance test.
			if (!noCoach) {
				if (activeBuilding.GetComponent<Building>().buildingCurrency == Building.Currency.COINS)
				{
					FSSave.SpendCoins(building.buildingCost);
				}else{
					FSSave.SpendCash(building.buildingCost);
				}

				// StatStrip is found once by scene search and cached for later refreshes.
				if (stats == null) {
					stats = (StatStrip)GameObject.FindObjectOfType (typeof(StatStrip));
				}
				
				stats.RefreshValues ();
			}
					
			FSSave.Save ();
					
			// Disable the placement's collider so that no more building can be placed on the cell.
			foreach (Placement p in placements) {
				// This uses curPlacementID, so it must run before the selection reset below.
				if (p.cellID == curPlacementID) {
					p.GetComponent<Collider> ().enabled = false;
					break;
				}
			}
			
			activeBuildingID = -1;
			activeBuilding = null;
			curPlacementID = -1;
			curPlacement = null;
		}
		
		// Public so that the game manager can update the placements array.
		// Necessary to handle instances where a new environment is loaded.
		public void BuildPlacementsArray ()
		{
			// Clearing first stops cells that also registered through RegisterPlacement from
			// appearing twice.
			placements.Clear ();

            Placement[] found = (Placement[])GameObject.FindObjectsOfType(typeof(Placement));
            foreach (Placement p in found)
            {
                placements.Add(p);
            }
		}

		public GameObject GetActiveBuilding ()
		{
			return activeBuilding;
		}

		/// <summary>
		/// Linear search returning the first Placement with this cellID, or null.
		/// </summary>
		public Placement GetPlacement (int id)
		{
			for (int i = 0; i < placements.Count; i++) {
				if (((Placement)placements[i]).cellID == id) {
					return (Placement)placements[i];
				}
			}
			return null;
		}
		
		// Public so that the Placement class can add itself to the _placements array when it initializes in the scene.
		public void RegisterPlacement (Placement cell)
		{
			// There is no duplicate check; a twice-registered cell stays listed twice until
			// BuildPlacementsArray runs.
			this.placements.Add (cell);
		}
		
		public bool HasHouse ()
		{
			return hasHouse;
		}

		/// <summary>
		/// house is assigned only in AcceptBuildingPosition, when the HOME building is accepted.
		/// </summary>
		public void DisableHouse ()
		{
			house.enabled = false;
		}

		public void EnableHouse ()
		{
			house.enabled = true;
		}

		public Building GetHouse ()
		{
			return house;
		}

		/// <summary>
		/// Needs an active building from startBuilding. It records the building in CONSTRUCTION
		/// state at curPlacementID and adds it to buildingList. The HOME building is built with
		/// noCoach true, so it costs nothing and gets its rotation locked; any other building pays
		/// through build(false).
		/// </summary>
		public void AcceptBuildingPosition ()
		{
            Debug.Log("CurrentPlacementID: " + curPlacementID);
			Building building = activeBuilding.GetComponent<Building> ();
            Debug.Log("AcceptBuildingPosition(): activeBuilding.GetComponent<Building>() = " + building.ToString());
			building.SetData (activeBuildingID, curPlacementID, DateTime.Now, DateTime.Now, true, Building.BuildingState.CONSTRUCTION);
			building.enabled = true;
			buildingList.Add(building);
			
			if (activeBuildingID == "HOME".StableHashCode()) {
				hasHouse = true;
				house = activeBuilding.GetComponent<Building>();
				house.canSpin = false;
                house.SetRotationLock(true);
                build (true);
			} else {
				if (stats == null) {
					stats = (StatStrip)GameObject.FindObjectOfType (typeof(StatStrip));
				}
				build (false);
			}

			acceptMode = false;
		}
		
		/// <summary>
		/// Does nothing without an active building or with a negative id. If the id is allowed, the
		/// building is parented to the cell with zeroed local position. Its collider is disabled
		/// while it is being placed, and build re-enables it. MenuBuilder is told only when
		/// scrolling is enabled and its object is active.
		/// </summary>
		public void SetCurPlacementID(int id, Placement place){
			if (!activeBuilding)
			{
				return;
			}

			if (id >= 0) {

				bool allowed = true;

				if (placementsLocked){
					allowed = false;

                    for (int x = 0; x < availablePlacements.Length; x++)
                    {
                        if (availablePlacements[x] == id)
                        {
                            allowed = true;
                            break;
                        }
                    }
				}

				if (allowed){
					curPlacementID = id;
					curPlacement = place;
	                // move building position
					if (activeBuilding){
						activeBuilding.transform.parent = place.gameObject.transform;
						activeBuilding.transform.localRotation = Quaternion.LookRotation (Vector3.up);
						activeBuilding.transform.localPosition = Vector3.zero;
						activeBuilding.GetComponent<Collider>().enabled = false;
						
						activeBuilding.GetComponent<Building>().UpdateMaterial();
					}

					if (activeBuilding && Manager_UI.ScrollingEnabled && ((MenuBuilder)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_BUILDER)[0]).gameObject.active){
						((MenuBuilder)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_BUILDER)[0]).PlacementSelected();
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds both lists from scratch, and every non-null prefab becomes visible. A prefab is
		/// unlocked only if isUnlocked or the save says so, and only if the current level allows
		/// it. Street and HighSchool both use availableHighSchool, and any other level unlocks
		/// nothing. A continue inside the switch moves the for loop on, skipping the Add.
		/// </summary>
		public void BuildUnlockedBuildingList ()
		{
			unlockedBuildings = new ArrayList ();
            visibleBuidlings = new ArrayList();

            for (int i = 0; i < availableBuildings.Length; i++)
            {
				if (availableBuildings[i] != null){
				    Building building = availableBuildings[i].GetComponent<Building>();
				    // Check if the search comes up true.
                    if (!visibleBuidlings.Contains(building))
                    {
                        visibleBuidlings.Add(building);
                    }
                    if (building.isUnlocked || FSSave.CheckUnlockedBuilding(building.buildingName.StableHashCode())){ // unlocked
					    if (!unlockedBuildings.Contains(building)){ // is not already unlocked
		                    switch (FSUtility.curLevel)
							{
								case (int) Manager_Game.Environment.Street: // the city of the "HighSchool" scene
								case (int) Manager_Game.Environment.HighSchool:
									if(!building.availableHighSchool){continue;}
									break;
								case (int) Manager_Game.Environment.College:
									if(!building.availableCollege){continue;}
									break;
								case (int) Manager_Game.Environment.Professional:
									if(!building.availablePro){continue;}
									break;
								default:
									continue;
							}
							// congratulations its an unlocked building
							unlockedBuildings.Add(building);
					    }
				    }
				}
			}
		}

		/// <summary>
		/// Matches by buildingType, so any unlocked prefab of the same type counts, even if it is a
		/// different instance.
		/// </summary>
		public bool CheckUnlockedBuilding(Building b)
		{
			for (int i = 0; i < unlockedBuildings.Count; i++)
			{
				if (((Building)unlockedBuildings[i]).buildingType == b.buildingType)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the first placed building of the type, skipping null entries left by destroyed
		/// objects.
		/// </summary>
		public Building GetBuildingOfType(Building.BuildingType type)
		{
			for (int i = 0; i < buildingList.Count; i++)
			{
				if (buildingList[i] != null && buildingList[i].buildingType == type)
				{
					return buildingList[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns the prefab's Building component for this name hash, not a placed instance, or
		/// null if none matches.
		/// </summary>
		public Building GetBuildingByHash(int key)
		{
			for (int i = 0; i < availableBuildings.Length; i++)
			{
				if (availableBuildings[i].GetComponent<Building>().buildingName.StableHashCode() == key)
				{
					return availableBuildings[i].GetComponent<Building>();
				}
			}
			return null;
		}
}
