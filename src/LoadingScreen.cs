/*
 * Shows the first-load or normal loading UI, based on Manager_Game.firstLoad, and keeps the
 * matching bar in loadingBar. In startup mode it starts loading the gameplay level itself;
 * otherwise it hands itself to Manager_Game.OnLoadingScreen. While isAwaitingLoad is set, Update
 * polls streaming each frame and hands off once the needed levels can load.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public GameObject[] loadingLabels;
	private bool isAwaitingLoad;
	public LoadBarScript loadingBar;
	
	
	public LoadBarScript firstLoadBar;
	public LoadBarScript normalLoadBar;
	public GameObject firstLoadUI;
	public GameObject normalLoadUI;
	public GameObject shiftyScreenRoot;
	
	private string waitingLevelLoadName = string.Empty;
	// Use this for initialization
	void Start ()
	{
		if(Manager_Game.firstLoad)
		{
			SetLoadText();
			
			normalLoadUI.SetActiveRecursively(false);
			loadingBar = firstLoadBar;
		}
		else
		{
			shiftyScreenRoot.SetActiveRecursively(false);
			firstLoadUI.SetActiveRecursively(false);
			loadingBar = normalLoadBar;
		}
		
		if(Manager_Game.CurrentGameMode == Manager_Game.GameMode.STARTUP){
			
			loadingBar.ShowLoadingBar(FSUtility.LoadLevel("CoreGameplay"));
			
		}else{
		
			Manager_Game.OnLoadingScreen(this);
		}
	}
	
	void SetLoadText()
	{
		// All labels are hidden first so only the current environment's label stays active; its
		// enum value is the index, so loadingLabels needs one entry per environment value.
		foreach(GameObject go in loadingLabels)
		{
			go.SetActiveRecursively(false);
		}
		
		loadingLabels[(int)Manager_Game.currentEnvironment].SetActiveRecursively(true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isAwaitingLoad)
		{			
			Debug.Log("LoadingScreen: Waiting On Load");
			
			Debug.Log(waitingLevelLoadName + " - " + Application.GetStreamProgressForLevel(waitingLevelLoadName) + "% - " + Application.CanStreamedLevelBeLoaded(waitingLevelLoadName));

			if(Manager_Game.CurrentGameMode == Manager_Game.GameMode.STARTUP){
			
				// Startup waits until all four listed levels have streamed before loading.
				if(	Application.CanStreamedLevelBeLoaded("Loading") &&
					Application.CanStreamedLevelBeLoaded("CoreGameplay") &&
					Application.CanStreamedLevelBeLoaded("GUI")	&&
					Application.CanStreamedLevelBeLoaded("Missions")	)
				{
					isAwaitingLoad = false;
					FSUtility.LoadLevel("CoreGamePlay");
					
				}
				
			}else{
				
				if(Application.CanStreamedLevelBeLoaded(waitingLevelLoadName))
				{
					// Cleared first so this hand-off runs only once, not every later frame.
					isAwaitingLoad = false;
					Manager_Game.OnLoadingScreen(this);
		
					
				}
				
			}
		}
	}
}
