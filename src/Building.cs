/*
 * Runs one placed city building: it links the scene object to its saved FSBuilding record
 * (myData), times construction and revenue, and shows its state through material toggles and child
 * renderers. SetData either creates a record or adopts a loaded one. StartBuild sets the finish
 * time, which Update polls until CompleteBuild runs. Start, Update and CompleteBuild show the coin
 * once the collect time has passed, and a click or hover then calls Collect. Saved times are UTC,
 * while willBuildAt and willCollectAt are local. State changes are copied onto the record FSSave
 * holds for the placement ID and then saved.
 */
using UnityEngine;
using System;

public class Building : MonoBehaviour
{
    #region Enums
    // possible states for the building
    public enum BuildingState
    {
        /// <summary>
        /// Values are stored as ints in FSBuilding.buildingState and double as upgrade levels.
        /// GetUpgradeLevel returns them unchanged. Revenue is zero for 0 and 1. The cost, thumbnail
        /// and revenue tables are read at value minus 2, so DEFAULT reads entry 0 and
        /// UPGRADE_LEVEL_MAX reads entry 2.
        /// </summary>
        CONSTRUCTION = 0,   // being built or upgraded
        DISREPAIR = 1,
        DEFAULT = 2,        // default art state and data structure
        UPGRADE_LEVEL0 = 3, // first real upgrade, art and stats change
        UPGRADE_LEVEL_MAX = 4   // max upgrade state, art and stats change
    };

    /// <summary>
    /// Each member's value is its position from 0, so inserting or reordering members shifts every
    /// later value; the trailing numbers are only comments.
    /// </summary>
    public enum BuildingType
    {
        MISC,

        // Things That Need Content
        BASKETBALLFACTORY,		//	1	FACTORY
        POLICESTATION,
        FIRESTATION,
        HOSPITAL,

        HOUSE_01,
        HOUSE_02,
        HOUSE_03,
        HOUSE_04,
        HOUSE_05,
        HOUSE_01_POOL,     //  10  HOUSE
        HOUSE_02_POOL,
        HOUSE_02A_POOL,
        HOUSE_03_POOL,
        HOUSE_04_POOL,
        HOUSE_05_POOL,  //   15  HOUSE

        MART,
        THEATER,
        POOL,
        PARK,
        SKATEPARK,      //  20  //SPORTS (SKATE PARK)

        COMM_CENTER,
        ARCADE,
        BURGERS,
        COMMUNITYPOOL,
        GAS,                //  25  GAS STATION

        PLAYGROUND,
        SPORTING_GOODS, 	//	27	HOBBY SHOP
        HOUSE_06,
        HOUSE_07,
        HOUSE_08,           //  30  HOUSE

        HOUSE_06_POOL,
        HOUSE_07_POOL,
        HOUSE_08_POOL,

        ADMIN,				//	34	COLLEGE OFFICE
        BANK,
        BAR,
        BIKES,				//	37	BIKE SHOP
        BOOKS,
        DORMS,				//	39	DORMS
        FITNESS,			//	40	RAD FITNESS
        FRAT,				//	41	COLLEGE FRAT
        SORORITY,			//	42	COLLEGE SORORITY

        MANSION_01,
        MANSION_02,         //  44  MANSION
        HOTEL,
        CHURCH,
        BUS,
        CITY_HALL,           //  48  CITY HALL

        MUSEUM,
        GOLF,
        AMPITHEATER,
        CITY_PARK,
        CITY_SQUARE,		//	53	UNDECIDED

        ZOO,
        MANSION_03,
        MANSION_01_POOL,    //  56  MANSION
        MANSION_02_POOL,
        MANSION_03_POOL,    //  58  MANSION

        PIZZA,
        BARBER,
        HIGHSCHOOL,

        WATERTOWER,
        COFFEE,				//	COFFE SHOP
        AQUARIUM,
        TOWN_HALL,
        TV_STATION,
        NIGHTCLUB,
        COLLEGE_GYM,
        PARKING_LOT,
        HOUSE_02A,
        ARENA,				// 71 		ARENA
        MAX,
        HALL_OF_FAME,
        HARDWARE_STORE,
        MEMORABILIA,
        SHOP,
        NONE
    }
    #endregion

	#region Variables
    /// <summary>
    /// Shared by every building. It is set when any building zooms in and cleared when the info
    /// pane closes or BuildingLoad backs out. BuildingLoad.OnClick reads it to stop a second
    /// building from zooming at the same time.
    /// </summary>
    public static bool anyZoomed = false;

    // Default characteristics of the building
	public string spriteName = "buildingX"; //The building type sprite this building belongs to
    public float buildLength = 10f;        // in Hours
    public string buildingName = "CHODE";
    public int buildingCost = 1000;         // In game currency
    public int revenue = 300;               // In game currency
    public float collectionInterval = 10f;  // in Hours
    public bool isUnlocked;          // the building type is unlocked and can be placed
	public bool isVisible;
	public bool availableHighSchool;
	public bool availableCollege;
	public bool availablePro;
	public int fanBoost;
    public string[] SpriteNames;
        
	public enum BuildingCategory
	{
		HOUSING = 0,
		COMMUNITY = 1,
		ENTERTAINMENT = 2,
		UTILITIES = 3,
		PARKS_REC = 4,
		FOOD_DRINK = 5,
	}
	
    /// <summary>
    /// Starts a year ahead, so the construction check in Update cannot fire before StartBuild sets
    /// the real finish time.
    /// </summary>
    private System.DateTime willBuildAt = System.DateTime.Now.AddMonths(12);
    /// <summary>
    /// Local time at which revenue can next be collected: collectedAt plus collectionInterval
    /// hours.
    /// </summary>
    private System.DateTime willCollectAt;
    private float blendTime = 1.5f;

    public bool canSpin = true;
    public bool destroyable = true;
    public BuildingState buildingState = BuildingState.DEFAULT;

    public int buildingCurrency;
    public static class Currency { public const int COINS = 0, CASH = 1; } // values of buildingCurrency
    /// <summary>
    /// When nonzero, GetRushCost returns this and skips the time-based price.
    /// </summary>
    public int overrideRushCost;

    /// <summary>
    /// Indexed by upgrade level minus 2. If upgradeCost is empty, Start fills it with 500 and 1000.
    /// </summary>
    public int[] upgradeRevenue;
    public float[] upgradeCollectionInterval;
    public int[] upgradeCost;

    public int upgradeUnlock = -1;
    /// <summary>
    /// A negative value means repair needs no mission (see IsRepairUnlocked).
    /// </summary>
    public int repairUnlock = -1;

    public GameObject coin;
    /// <summary>
    /// Persistent record for this placement. Rotation, state and timestamps are read from and
    /// written to it, and FSSave.Save writes it out.
    /// </summary>
    FSBuilding myData;
    /// <summary>
    /// Filled by InitCamera from a child EditorCam. While it is null, clicks do not zoom in.
    /// </summary>
    protected BlendPoint closeView;
    // Active camera for this building
    GameCam cam;
    public bool isHouse;

    // If this building has been zoomed
    protected bool zoomed = false;
    protected float zoomTime = 0f;

    public GameObject constructionInstance;
    public AudioClip selectionSound;
    public GameObject destructionParticleEffect;

    // Builder
    Builder builder;
    builderCam bCam;

    // Rotation lock, disables rotations to the building
    bool rotationLocked = false;

    // Reference to the game world
    protected MenuWorld world;
    protected BuildingInfo infoPane;

    public BuildingType buildingType;
    public BuildingCategory category;
    /// <summary>
    /// Slot 0 holds the disrepair art. Slot state minus 1 holds the art for DEFAULT and each
    /// upgrade (see UpdateMaterial).
    /// </summary>
    public GameObject[] stateRenderers;
	
    #endregion

    #region InitState
    /// <summary>
    /// Used when placing or restoring a building from raw values. The times are converted to UTC
    /// for the record. A new building is registered, saved locally and put under construction. An
    /// existing one only gets its next collect time.
    /// </summary>
    public void SetData(int bid, int pid, DateTime builtAt, DateTime collectAt, 
        bool isNew, BuildingState state)
    {
        if (myData == null)
        {
            myData = new FSBuilding();
            myData.buildingID = -1;
            myData.placementID = -1;
        }

        myData.buildingID = bid;
        myData.placementID = pid;
        // Rotation is reset in the record, but this overload does not turn the transform.
        myData.rotationUnits = 0;
        myData.builtAt = FSUtility.ConvertToUTCTime(builtAt);
        myData.collectedAt = FSUtility.ConvertToUTCTime(collectAt);
        myData.house = isHouse;
        myData.buildingState = (int)state;

        this.buildingState = state;
        UpdateMaterial();

        if (isNew)
        {
            FSSave.NewBuilding(myData);
            FSSave.SaveLocal();
            StartBuild();
        }
        else
        {
            willCollectAt = FSUtility.ConvertToLocalTime(myData.collectedAt.AddHours(collectionInterval));
        }
    }
		
    /// <summary>
    /// Adopts an existing record by reference, so later edits to myData change that same object.
    /// Applies its quarter-turn rotation and state, then either resumes construction with
    /// scaffolding or checks whether revenue is already due.
    /// </summary>
    public void SetData(FSBuilding b)
    {
        myData = b;

        Vector3 tempRotation = this.gameObject.transform.localRotation.eulerAngles;
        this.gameObject.transform.localRotation = Quaternion.Euler(tempRotation.x, 90 * myData.rotationUnits, tempRotation.z);

        // Fetched here as well as in Start, so builder and its camera are ready even if Start has
        // not yet run.
        if (builder == null)
        {
            builder = Manager_Game.builder;
            bCam = builder.GetComponent<builderCam>();
        }

        buildingState = (BuildingState)b.buildingState;
        UpdateMaterial();
		
        if (b.buildingState == (int)BuildingState.CONSTRUCTION)
        {
            constructionInstance = Instantiate(builder.constructionPrefab, this.transform.position, this.transform.rotation);
            // Tips the scaffolding prefab 90 degrees about its X axis to match the building's
            // placement.
            constructionInstance.transform.Rotate(Vector3.right, 90f);

            StartBuild();
        }
        else
        {
            willCollectAt = FSUtility.ConvertToLocalTime(myData.collectedAt.AddHours(collectionInterval));
            if (DateTime.Now.CompareTo(willCollectAt) > 0)
            {
                collectable = true;
                coin.active = true;
            }
        }
    }
    #endregion

    public FSBuilding GetData()
    {
        return myData;
    }

    public DateTime GetBuildAt()
    {
        return willBuildAt;
    }

    public DateTime GetCollectAt()
    {
        return willCollectAt;
    }

    #region Start And Update
    protected void Start()
    {
        // The child camera is kept only as a marker for InitCamera, so it must not render.
        GetComponentInChildren<Camera>().enabled = false;

        if (myData == null)
        {
            myData = new FSBuilding();
            myData.buildingID = -1;
            myData.placementID = -1;
        }
        
        if (upgradeCost == null || upgradeCost.Length == 0)
        {
            upgradeCost = new int[2];
            upgradeCost[0] = 500;
            upgradeCost[1] = 1000;
        }

        // Caps upgrades at two levels above DEFAULT, so CheckUpgrade never allows a state beyond
        // UPGRADE_LEVEL_MAX.
        if (maxUpgradeLevel > 2)
        {
            maxUpgradeLevel = 2;
        }

        builder = Manager_Game.builder;
        bCam = builder.GetComponent<builderCam>();

        infoPane = (BuildingInfo)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0];

        // An empty array means it was not filled in the inspector, so the toggles are gathered
        // from children, inactive ones included.
        if (matToggle.Length == 0)
        {
            matToggle = this.gameObject.GetComponentsInChildren<MaterialToggle>(true);
        }

        // A building under construction or in disrepair always hides its coin. Otherwise the coin
        // shows only once the local collect time has passed.
        if (CollectState() && coin != null)
        {
            if (DateTime.Now.CompareTo(willCollectAt) > 0)
            {
                collectable = true;
                coin.active = true;
            }
            else
                coin.active = false;
        }
        else if (coin != null)
        {
            coin.active = false;
        }
    }


    protected void Update()
    {
        // Construction ends by polling each frame. The persisted state is checked rather than the
        // buildingState field.
        if (myData.buildingState == (int)BuildingState.CONSTRUCTION)
        {
            if (DateTime.Now.CompareTo(willBuildAt) > 0)
            {
                CompleteBuild();
                FSSave.Save();
            }
        }

        if (zoomed)
        {
            zoomTime += Time.deltaTime;

            // After more than 2 seconds zoomed in, the camera is asked to orbit the building. This
            // repeats every frame until the zoom ends, because zoomTime is reset only when the
            // zoom is closed or rushed.
            if (zoomTime > 2f && canSpin)
            {
                cam.StartRotating(this.transform.position);
            }
        }

        if (CollectState() && coin != null)
        {
            if (DateTime.Now.CompareTo(willCollectAt) > 0)
            {
                collectable = true;
                coin.active = true;
            }
            else
                coin.active = false;
        }
        else if (coin != null)
        {
            coin.active = false;
        }
    }
    #endregion


    #region User Events
    /// <summary>
    /// Set when the collect time passes and cleared by Collect, so one interval pays out once.
    /// </summary>
    bool collectable = false;
    /// <summary>
    /// Does nothing while UI scrolling is disabled. A click collects when revenue is ready;
    /// otherwise it zooms in, but only if a close view exists, no zoom is active and the camera has
    /// not locked out selection.
    /// </summary>
    private void OnClick()
    {
        if (!Manager_UI.ScrollingEnabled)
        {
            return;
        }
		
        if (collectable && CollectState())
        {
            Collect();
        }
        else
        {
            // If camera is zoomed in, this automatically doesn't zoom into the building.
			if (closeView != null && !zoomed && !cam.lockoutSelect)
            {
                ActivateCam();
                anyZoomed = true;
            }
        }
    }

    void OnPress(bool pressed)
    {
        if (Manager_UI.ScrollingEnabled)
        {
            // The builder camera takes an int flag: 1 while pressed, 0 on release.
            int p = pressed ? 1 : 0;
            bCam.IsScrolling(p);

            if (pressed)
            {
                // The press is only counted as a click depending on how far the touch moves, so a
                // drag to scroll does not select the building.
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
            }
        }
    }

    void OnHover(bool hover)
    {
        if (!Manager_UI.ScrollingEnabled)
        {
            return;
        }

        if (hover)
        {
            // Hovering also collects ready revenue, with the same state rule as CollectState but
            // read from the buildingState field instead of the record.
            if (collectable && buildingState != BuildingState.CONSTRUCTION && buildingState != BuildingState.DISREPAIR)
            {
                Collect();
            }

            Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.BUILDING_POPUP);
            ((BuildingPopup)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.BUILDING_POPUP)[0]).SetData(this);
        }
        else
        {
            Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.BUILDING_POPUP);
        }
    }
    #endregion


    #region Functions
    /// <summary>
    /// Steps the rotation down one quarter-turn and wraps 0 to 3. For example, 0 becomes 3 and the
    /// yaw becomes 270 degrees. X and Z are kept.
    /// </summary>
    public void RotateBuildingLeft(bool saveIt)
    {
        myData.rotationUnits--;

        if (myData.rotationUnits < 0)
        {
            myData.rotationUnits = 3;
        }

        Vector3 tempRotation = this.gameObject.transform.localRotation.eulerAngles;
        this.gameObject.transform.localRotation = Quaternion.Euler(tempRotation.x, 90 * myData.rotationUnits, tempRotation.z);
        if (saveIt)
        {
            FSSave.Save();
        }
    }

    /// <summary>
    /// Steps up one quarter-turn and wraps 3 to 0. For example, 3 becomes 0 and the yaw becomes 0
    /// degrees.
    /// </summary>
    public void RotateBuildingRight(bool saveIt)
    {
        myData.rotationUnits++;

        if (myData.rotationUnits > 3)
        {
            myData.rotationUnits = 0;
        }

        Vector3 tempRotation = this.gameObject.transform.localRotation.eulerAngles;
        this.gameObject.transform.localRotation = Quaternion.Euler(tempRotation.x, 90 * myData.rotationUnits, tempRotation.z);
        if (saveIt)
        {
            FSSave.Save();
        }
    }

    /// <summary>
    /// Sets willBuildAt from the record's UTC build start and hides every child renderer until
    /// CompleteBuild turns them back on.
    /// </summary>
    void StartBuild()
    {
        // The construct time heart can set the time to a day on the fly
        if (infoPane == null)
        {
            infoPane = (BuildingInfo)FindObjectOfType(typeof(BuildingInfo));
        }

        if (infoPane != null && infoPane.NeedsTip)
        {
            // While the info pane wants a tip shown, construction takes a fixed 24 hours instead
            // of buildLength.
            willBuildAt = FSUtility.ConvertToLocalTime(myData.builtAt).AddHours(24);
        }
        else
        {
            willBuildAt = FSUtility.ConvertToLocalTime(myData.builtAt).AddHours(buildLength);
        }

        Renderer[] buildingRenderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in buildingRenderers)
        {
            r.enabled = false;
        }

        Manager_Game.mManager.SendMissionEvent(Mission.MissionType.CITY_BUILD, this);
    }

    /// <summary>
    /// Ends construction: sets the state to DEFAULT in both places, starts the revenue timer from
    /// the stored collect time, removes scaffolding, shows the art, grants fan bonuses (which
    /// saves) and reports both build missions.
    /// </summary>
    public void CompleteBuild()
    {
        myData.buildingState = (int)BuildingState.DEFAULT;
        buildingState = BuildingState.DEFAULT;
        willCollectAt = FSUtility.ConvertToLocalTime(myData.collectedAt.AddHours(collectionInterval));
        myData.notificationURL = string.Empty;
        
		Destroy(constructionInstance);
        // Copies the state onto FSSave's copy of the placement, which may not be the same object
        // as myData.
        FSSave.GetBuilding(myData.placementID).buildingState = myData.buildingState;

        Renderer[] buildingRenderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in buildingRenderers)
        {
            r.enabled = true;
        }

        UpdateMaterial();
        GetComponentInChildren<LotHighlightColorShift>().Deactivate();

        // If the stored collect time is already old enough, revenue is ready at once.
        if (DateTime.Now.CompareTo(willCollectAt) > 0)
        {
            collectable = true;
            coin.active = true;
        }

        ApplyStatBonuses();

        Manager_Game.mManager.SendMissionEvent(Mission.MissionType.CITY_BUILD, this);
        Manager_Game.mManager.SendMissionEvent(Mission.MissionType.LOCATION_BUILD, myData);
    }

    /// <summary>
    /// Removes scaffolding and shows the art without changing state, saving or sending mission
    /// events.
    /// </summary>
    public void CompleteBuildPreplaced()
    {
        willCollectAt = FSUtility.ConvertToLocalTime(myData.collectedAt.AddHours(collectionInterval));

        Destroy(constructionInstance);

        Renderer[] buildingRenderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in buildingRenderers)
        {
            r.enabled = true;
        }

        if (DateTime.Now.CompareTo(willCollectAt) > 0)
        {
            collectable = true;
            coin.active = true;
        }
    }

    /// <summary>
    /// Pays revenue for the current upgrade level, then restarts the interval from now. For
    /// example, with a 10 hour interval, collecting at 14:00 local sets the next collect time to
    /// 24:00.
    /// </summary>
    void Collect()
    {
        Instantiate(builder.coinCollectPrefab, coin.transform.position, Quaternion.identity);

        FSSave.GetCoach().CollectCoins(GetRevenue());
        Manager_Game.mManager.SendMissionEvent(Mission.MissionType.HARVEST, GetRevenue());

        (Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.STAT_STRIP)[0] as StatStrip).RefreshValues();

        collectable = false;
        myData.collectedAt = FSUtility.ConvertToUTCTime(DateTime.Now);
        willCollectAt = FSUtility.ConvertToLocalTime(myData.collectedAt.AddHours(collectionInterval));
        if (FSAudio.Self)
        {
            FSAudio.PlaySound(FSAudio.CoinCollect);
        }
        FSSave.Save();
    }

    /// <summary>
    /// Zooms to closeView and opens the info pane. It needs InitCamera to have set cam. It also
    /// stores world, which DeactivateCam later uses, so this must run before DeactivateCam.
    /// </summary>
    public void ActivateCam()
    {
        if (world == null)
        {
            world = (MenuWorld)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_WORLD)[0];
        }

        Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MENU_BUILDER);
        Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.MENU_WORLD);

        cam.BlendToPoint(closeView, blendTime);

        zoomed = true;

        if (infoPane == null)
        {
            infoPane = (BuildingInfo)FindObjectOfType(typeof(BuildingInfo));
        }

        // The info pane opens only when at least one building is saved.
        if (FSSave.BuildingCount() > 0)
        {
            BuildingInfo binfo = (BuildingInfo)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0];
            binfo.SetData(this);
            Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO);
        }

        if (FSAudio.Self)
        {
            if (selectionSound)
            {
                FSAudio.PlaySound(selectionSound);
            }
            else
            {
                FSAudio.PlaySound(FSAudio.Placeholder);
            }
        }
    }

    /// <summary>
    /// Shows the world menu again and blends the camera back to its origin.
    /// </summary>
    public void DeactivateCam()
    {
        world.DisplayUIElement(true, null);
        cam.BlendToOrigin(blendTime, false);
        zoomed = false;
    }

    /// <summary>
    /// Registers a child EditorCam as this building's close-up blend point, then destroys that
    /// child. Without one, closeView stays null and the building cannot be zoomed.
    /// </summary>
    public void InitCamera()
    {
        // call this in your Start, so that cam initialization happens after all BlendPoints are enabled
        BlendPointController bpc = (BlendPointController)FindObjectOfType(typeof(BlendPointController));
        EditorCam editorCam = this.gameObject.GetComponentInChildren<EditorCam>();

        if (editorCam != null)
        {
            bpc.AddBlendPoint(editorCam, out closeView);
            Destroy(editorCam.gameObject);
        }

        // setup the camera
        cam = (GameCam)FindObjectOfType(typeof(GameCam));
    }

    #region Get/Set
    public string GetThumbnail()
    {
        return GetThumbnail(GetUpgradeLevel());
    }
    
    /// <summary>
    /// For example, DEFAULT (2) returns SpriteNames[0]. An empty array or an index outside it falls
    /// back to spriteName.
    /// </summary>
    public string GetThumbnail(int upgradeLevel)
    {
        if (SpriteNames.Length != 0)
        {
            int index = upgradeLevel - 2;

            if(index >= 0 && index < SpriteNames.Length)
                return SpriteNames[index];
        }

        return spriteName;
    }

    public int GetRevenue()
    {
        return GetRevenue(GetUpgradeLevel());
    }

    /// <summary>
    /// Without a table entry, revenue grows by a quarter per level above DEFAULT, using integer
    /// division first. For example, revenue 300 at level 4 gives 300 + 75 × 2 = 450.
    /// </summary>
    public int GetRevenue(int upgradeLevel)
    {
        if (upgradeLevel == 0 || upgradeLevel == 1)
        {
            return 0;
        }

        if (upgradeRevenue.Length != 0)
        {
            int index = upgradeLevel - 2;

            if(index < upgradeRevenue.Length)
                return upgradeRevenue[index];
        }

        return revenue + (revenue / 4 * (upgradeLevel - 2));
    }

    /// <summary>
    /// With Start's defaults, DEFAULT costs 500 and UPGRADE_LEVEL0 costs 1000. UPGRADE_LEVEL_MAX
    /// falls outside the array and returns 300.
    /// </summary>
    public int GetUpgradeCost()
    {
        if (upgradeCost.Length != 0)
        {
            int index = GetUpgradeLevel() - 2;

            if (index >= 0 && index < upgradeCost.Length)
                return upgradeCost[index];
        }

        return 300;
    }

    public int GetRushCost()
    {
        if (overrideRushCost != 0)
        {
            return overrideRushCost;
        }

        float cost;
        TimeSpan time;

        // A building under construction is priced by the time left to build; otherwise by the time
        // left until revenue is due.
        if (myData.buildingState == (int)BuildingState.CONSTRUCTION)
        {
            time = willBuildAt - DateTime.Now;
        }
        else
        {
            time = willCollectAt - DateTime.Now;
        }

        // Whole hours, days included, and minutes are read. Up to 0.5 hours costs 1, up to 1.5
        // hours costs 2, and anything longer rounds up, so 2h10m costs 3.
        cost = (int)time.TotalHours;
        cost += (float)time.Minutes / 60;

        // Time already past gives a negative cost, which also returns 1.
        if (cost <= 0.5)
        {
            return 1;
        }
        else if (cost <= 1.5)
        {
            return 2;
        }
        else
            return (int)Mathf.Ceil(cost);
    }

    /// <summary>
    /// Finishes construction or collects at once, then reapplies the record through SetData so
    /// rotation, art and coin state match. Finally it stops the camera orbit.
    /// </summary>
    public void Rush()
    {
        if (myData.buildingState == (int)BuildingState.CONSTRUCTION)
        {
            CompleteBuild();
        }
        else
            Collect();

        GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.BUILDING, "RUSHED Building", buildingType.ToString(), 1);

        SetData(myData);

        cam.StopRotating();
        zoomTime = 0f;
    }

    public GameCam GetCam()
    {
        return cam;
    }

    public void SetRotationLock(bool lockIt)
    {
        rotationLocked = lockIt;
    }
    #endregion

    public void InfoClosed()
    {
        // Skipped while the builder is in accept mode. Otherwise it leaves the zoom and stops the
        // selection sound only if that clip is the one playing.
        if (!builder.AcceptMode)
        {
            DeactivateCam();
            cam.StopRotating();
            zoomTime = 0f;
            anyZoomed = false;

            if (FSAudio.Self && FSAudio.Source.isPlaying)
            {
                if (FSAudio.Source.clip == selectionSound || FSAudio.Source.clip == FSAudio.Placeholder)
                {
                    FSAudio.Source.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Adds fanBoost fans to the coach, refreshes the stat strip if one exists and saves.
    /// </summary>
    public void ApplyStatBonuses()
    {
        FSSave.GetCoach().CollectFans(fanBoost);
        StatStrip strip = (StatStrip)FindObjectOfType(typeof(StatStrip));
        if (strip != null)
            strip.RefreshValues();

        FSSave.Save();
    }

    /// <summary>
    /// Upgrades when CheckUpgrade allows it: it charges the upgrade cost for the current level and
    /// raises the state by one. In every other case it sets the state to DEFAULT and reports a
    /// repair. Either way it saves.
    /// </summary>
    public virtual void Repair()
    {
        if (CheckUpgrade())
        {
            FSSave.GetCoach().SpendCoins(GetUpgradeCost());
            (FindObjectOfType(typeof(StatStrip)) as StatStrip).RefreshValues();

            // For example, DEFAULT (2) becomes UPGRADE_LEVEL0 (3), which becomes UPGRADE_LEVEL_MAX
            // (4).
            myData.buildingState += 1;
            buildingState = (BuildingState)myData.buildingState;

            if (myData.placementID >= 0)
            {
                FSSave.GetBuilding(myData.placementID).buildingState = myData.buildingState;
            }

            GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.BUILDING, "UPGRADED Building", buildingType.ToString(), 1);
            
            Manager_Game.mManager.SendMissionEvent(Mission.MissionType.CITY_UPGRADE, this);
            UpdateMaterial();
        }
        else
        {
            this.buildingState = BuildingState.DEFAULT;
            myData.buildingState = (int)BuildingState.DEFAULT;
            Manager_Game.mManager.SendMissionEvent(Mission.MissionType.CITY_REPAIR, this);
            GoogleAnalytics.LogEvent(GoogleAnalytics.eventCatagories.BUILDING, "REPAIRED Buidling", buildingType.ToString(), 1);

            UpdateMaterial();

            if (myData.placementID >= 0)
            {
                FSSave.GetBuilding(myData.placementID).buildingState = myData.buildingState;
            }
        }

        FSSave.Save();
    }

    public void Damage()
    {
        // Stops revenue, since CollectState is false in DISREPAIR, and switches the art to slot 0.
        this.buildingState = BuildingState.DISREPAIR;
        myData.buildingState = (int)BuildingState.DISREPAIR;
        if (myData.placementID >= 0)
        {
            FSSave.GetBuilding(myData.placementID).buildingState = myData.buildingState;
        }

        UpdateMaterial();
        FSSave.Save();
		
		(Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0] as BuildingInfo).UpdateUIElement();
    }

    /// <summary>
    /// Components that switch a building between normal and worn materials. A null value skips all
    /// visual updates in UpdateMaterial.
    /// </summary>
    public MaterialToggle[] matToggle;
		
    public void UpdateMaterial()
    {
        if (matToggle == null)
        {
            return;
        }

        if (matToggle.Length == 0)
        {
            matToggle = this.gameObject.GetComponentsInChildren<MaterialToggle>(true);
        }

        if (matToggle != null && matToggle.Length > 0)
        {
            for (int i = 0; i < matToggle.Length; ++i)
            {
                //Swap out the materials base on the enewly updated state.
                switch (buildingState)
                {
                    case BuildingState.DEFAULT:
                        matToggle[i].SetOnOff(true);
                        break;
                    case BuildingState.DISREPAIR:
                        matToggle[i].SetOnOff(false);
                        break;
                }
            }
        }
		
		// Art slots are used only when there are at least two. In construction every slot is
		// hidden.
		if ( stateRenderers.Length > 1)
		{
			if (buildingState == BuildingState.DISREPAIR)
			{
				stateRenderers[0].SetActiveRecursively(true);
				for (int i = 1; i < stateRenderers.Length; ++i)
				{
					stateRenderers[i].SetActiveRecursively(false);
				}
			}
			else if (buildingState == BuildingState.CONSTRUCTION)
			{
				for (int i = 0; i < stateRenderers.Length; ++i)
				{
					stateRenderers[i].SetActiveRecursively(false);
				}
			}
			else
			{
				stateRenderers[0].SetActiveRecursively(false);
				for (int i = 1; i < stateRenderers.Length; ++i)
				{
					// For example, DEFAULT (2) shows slot 1, UPGRADE_LEVEL0 shows slot 2 and
					// UPGRADE_LEVEL_MAX shows slot 3.
					stateRenderers[i].SetActiveRecursively(i == (int)buildingState - 1);
				}		
			}
		}
    }
	
	/// <summary>
	/// Revenue can be earned in every state except CONSTRUCTION and DISREPAIR.
	/// </summary>
	public bool CollectState()
	{
		switch(myData.buildingState)
		{
			case (int)BuildingState.CONSTRUCTION:
				return false;
			case (int)BuildingState.DISREPAIR:
				return false;
		}
		
		return true;
	}

    public bool CheckUpgrade()
    {
        if (!CollectState())
        {
            return false;
        }

        if (!IsUpgradeUnlocked())
        {
            return false;
        }

        // With maxUpgradeLevel 2 the limit is 4. States 2 and 3 can upgrade, but 4 cannot.
        return myData.buildingState < ((int)BuildingState.DEFAULT) + maxUpgradeLevel;
    }

    public int GetUpgradeLevel()
    {
        return myData.buildingState;
    }

    public bool IsUpgradeUnlocked()
    {
        // A mission FSSave cannot find locks upgrades.
        FSMission m = FSSave.GetMission(upgradeUnlock);
        if (m == null)
        {
            return false;
        }

        return m.completed;
    }

    public bool IsRepairUnlocked()
    {
        if (repairUnlock < 0)
        {
            return true;
        }
        FSMission m = FSSave.GetMission(repairUnlock);
        if (m == null)
        {
            return false;
        }

        return m.completed;
    }

    /// <summary>
    /// Start caps this at 2.
    /// </summary>
    public int maxUpgradeLevel;
    #endregion

    public void DestroyBuidling()
    {
        // Spawns the destruction effect where the building stands, if one is assigned.
        if (destructionParticleEffect != null)
        {
			Instantiate(destructionParticleEffect, this.transform.position, this.transform.rotation);
        }
    }
}
