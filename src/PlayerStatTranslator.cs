/*
 * Applies a finished minigame's stat gains to the saved player and then shows them on the menu's
 * stats panel. Start finds a SceneData object carried over from an earlier scene, or creates one
 * from the prefab. When an existing one holds a "player0" entry, ApplyStatUpdates adds that
 * entry's gains to the player in FSSave. It also reports a won Stars or ThreePointMinigame run to
 * Manager_Mission, moves the camera and saves. It then sets displayResults, so that Update fills
 * the stats panel on the next frame that finds a MenuSim.
 */
using UnityEngine;

public class PlayerStatTranslator : MonoBehaviour
{
    public GameObject sceneDataPrefab;
    private GameObject sceneDataInstance = null;
    private SceneData_Player data;
    public bool LoadStats { get { return loadStats; } set { loadStats = value; } }
    private bool loadStats;
    private SceneData sceneData;

    private bool minigameWon = false;
    private MenuSim menu = null;
    private bool displayResults = false;
    public courtSelector courtCam;
    private bool cameraCourtMove = false;
    private bool lockTutorial = false;
    public string fromScene;
    private builderCam cam;

	// Use this for initialization
	void Start ()
    {
        // SceneData calls DontDestroyOnLoad on itself, so any instance found here was made in an
        // earlier scene. loadStats records that it was found rather than created.
        sceneData = (SceneData)GameObject.FindObjectOfType(typeof(SceneData));
        data = null;
        if (sceneData == null)
        {
            sceneDataInstance = GameObject.Instantiate(sceneDataPrefab);
            loadStats = false;
        }
        else
        {
            sceneDataInstance = sceneData.gameObject;
            loadStats = true;
        }
        // A new prefab instance gets an empty dictionary in SceneData.Awake, so it has no
        // "player0" entry and data stays null.
        sceneData = sceneDataInstance.GetComponent<SceneData>();
        if (sceneData.data.ContainsKey("player0")) 
        {
            data = (SceneData_Player)sceneData.data["player0"];
        }
        fromScene = sceneData.fromScene;
        sceneDataInstance.name = "sceneData";
        menu = (MenuSim)GameObject.FindObjectOfType(typeof(MenuSim));
        // Arriving with a minigame's results applies their gains.
        if (loadStats && data != null)
            ApplyStatUpdates();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // ApplyStatUpdates reads data.PlayerID before it sets this flag, so data is non-null
        // whenever this branch runs.
        if (displayResults == true)
        {
            menu = (MenuSim)GameObject.FindObjectOfType(typeof(MenuSim));
            if (menu != null)
            {
                FSPlayer p = (FSPlayer)FSSave.Data.players[data.PlayerID];
                // The panel gets eight slots, and slots 3 and 7 are always zero.
                int[] statArr = new int[8];
                statArr[0] = data.BallHandling;
                statArr[1] = data.Shooting;
                statArr[2] = data.Rebounding;
                statArr[3] = 0;
                statArr[4] = data.Loyalty;
                statArr[5] = data.Attitude;
                statArr[6] = data.Endurance;
                statArr[7] = 0;
                FSPlayer[] plArr = new FSPlayer[1];
                plArr[0] = p;
                

                menu.cam.enabled = true;
                menu.statsPanel.SetActiveRecursively(true);
                menu.statsPanel.GetComponent<StatsEarnedPanel>().SetNameLabels(plArr);
                menu.statsPanel.GetComponent<StatsEarnedPanel>().SetStatLabels(statArr);
                // The flag is cleared only once a MenuSim exists, so without a menu the lookup
                // repeats every frame.
                displayResults = false;
            }
        }
	}

    public void InitCamera()
    {
        // This method only sets cameraCourtMove, and only when both fromScene and courtCam are
        // present.
        if (sceneData.fromScene == string.Empty || courtCam == null)
            return;

        if (sceneData.fromScene == "Stars" || sceneData.fromScene == "ThreePointMinigame")
        {
            cameraCourtMove = true;
        }
    }

    public void ApplyStatUpdates()
    {
        // fromScene is emptied at the end of this method, so a second call returns here and the
        // gains are not added twice.
        if (sceneData.fromScene == string.Empty)
            return;

        // Only the upper bound is checked.
        if (data.PlayerID >= FSSave.Data.players.Count)
        {
            Debug.LogError("ERROR: ApplyStatUpdates - id is not within the list of players");
            return;
        }

        FSPlayer player = (FSPlayer)FSSave.Data.players[data.PlayerID];
        // The gains add to the saved totals, so a saved 50 plus a gain of 3 gives 53.
        player.ballHandling += data.ballHandling;
        player.rebounding += data.rebounding;
        player.shooting += data.shooting;
        player.blocking += data.blocking;

        if (sceneData.fromScene == "Stars" && ((SceneData_EndGame)sceneData.data["winlose"]).WonGame)
        {
            Manager_Mission manMission = (Manager_Mission)GameObject.FindObjectOfType(typeof(Manager_Mission));
            manMission.SendMissionMessage("MinigameWon", GameplayMission.MinigameType.STARS);
            lockTutorial = true;
        }
        else if (sceneData.fromScene == "ThreePointMinigame" && ((SceneData_EndGame)sceneData.data["winlose"]).WonGame)
        {
            Manager_Mission manMission = (Manager_Mission)GameObject.FindObjectOfType(typeof(Manager_Mission));
            manMission.SendMissionMessage("MinigameWon", GameplayMission.MinigameType.TPS);
            lockTutorial = true;
        }

        cam = (builderCam)GameObject.FindObjectOfType(typeof(builderCam));
        if (cam != null)
        {
            cam.BlendTo("abovecourt_noLock");
        }

        // The guards are cleared before the save, so the persisted state and this scene both treat
        // the results as consumed.
        loadStats = false;
        sceneData.fromScene = string.Empty;
        displayResults = true;
        FSSave.Save();
    }
}
