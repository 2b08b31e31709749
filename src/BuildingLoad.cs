/*
 * Makes a building act as a door to another level. It cannot be destroyed, and it shows as
 * repaired or in disrepair depending on whether the saved level reached meets levelRequired. The
 * first click zooms in and opens the info pane, and a later click while zoomed calls LoadScene.
 * Right mouse while zoomed backs out.
 */
using UnityEngine;
using System.Collections;

public class BuildingLoad : Building
{
    public Manager_Game.Environment environment;
    public string LoadSceneName;

    public int levelRequired;
	private TipView tips;

    public BuildingLoad()
        : base()
    {
        destroyable = false;

        // Start repeats this check and UpdateMaterial once the component is live.
        buildingState = FSSave.GetLevelReached() >= levelRequired ? BuildingState.DEFAULT : BuildingState.DISREPAIR;
        UpdateMaterial();
    }

    #region Start, Update, Click
    new void Start()
    {
        base.Start();
        InitCamera();

		tips = (TipView)FindObjectOfType(typeof(TipView));
        buildingState = FSSave.GetLevelReached() >= levelRequired ? BuildingState.DEFAULT : BuildingState.DISREPAIR;
        UpdateMaterial();
    }
	
    void Update() 
    {
        // Right mouse while zoomed closes the info pane and leaves the zoom without loading.
        if (zoomed && Input.GetMouseButton(1))
        {
            Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO);
            DeactivateCam();
            zoomTime = 0;
            anyZoomed = false;
        }
    }

    void OnClick()
    {
        Debug.Log("Building Load: Level Reached - " + FSSave.GetLevelReached().ToString() + ", Level Required - " + levelRequired.ToString());

        if (closeView != null && !zoomed && !anyZoomed)
        {
            ActivateCam();

            anyZoomed = true;

            ((BuildingInfo)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO)[0]).SetData(this);
            Manager_UI.EnableUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO);
        }
        else if (zoomed)
        {
            LoadScene();
        }
    }
    #endregion
	
	public override void Repair()
	{
		base.Repair();
		// Repairing also unlocks the level by raising the level reached to levelRequired.
		if (FSSave.GetLevelReached() < levelRequired)
		{
			FSSave.SetLevelReached(levelRequired);
		}
	}

    /// <summary>
    /// Hides the tip view two seconds after this is started as a coroutine.
    /// </summary>
    public IEnumerator TipTimeout()
    {
        yield return new WaitForSeconds(2f);

        tips.DisplayUIElement(false, null);
    }

    public void LoadScene()
    {
        Manager_UI.DisableUIElement(UI_Element.UI_ElementTypes.BUILDING_INFO);
        anyZoomed = false;
		
        // A locked level shows a dialog and closes the zoom instead of loading.
        if (FSSave.GetLevelReached() < levelRequired)
        {
            Manager_Game.uiManager.DisplayDialog(DialogBox.Actor.WALLY, "Sorry you haven't unlocked this level yet. Check your messages and keep completing your Staffs' missions. Your staff knows best! Keep going you will get their soon!", "OK", null);
            InfoClosed();
            return;
        }

        // A scene name, when set, takes priority over the environment.
        if (LoadSceneName != null && LoadSceneName != string.Empty)
        {
            FSUtility.LoadLevel(LoadSceneName);
        }
        else
        {
            Manager_Game.LoadEnvironment(environment);
        }
    }
}
