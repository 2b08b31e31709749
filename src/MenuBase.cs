using UnityEngine;

/// <summary>
/// Base of the list menus (builder, cash store, court editor, minigames, roster): a grid of panels
/// seen through the scrolling camera tCam. Showing the menu rebuilds the list; hiding it clears the
/// grid and cancels the master menu that opened it.
/// </summary>
public abstract class MenuBase : UI_Element
{
	public Camera tCam;
	public GridInstantiater grid;
	public GameObject statTooltip;
	
	// start position of tCam, where every list begins
	protected Vector3 tCamPos;
	// world scrolling as it was when the menu opened, restored when it closes; true until first
	// taken, as the world scrolls by default (MenuBuilder restores it once before taking it)
	protected bool backupScroll = true;
	
	void Awake()
	{
		tCamPos = tCam.transform.localPosition;
	}
	
	public override void DisplayUIElement(bool active, UI_Element m)
	{
		if(active)
		{
			master = m;
			this.gameObject.SetActiveRecursively(true);
			RebuildTags();
		}
		else
		{
			this.gameObject.SetActiveRecursively(false);
			if(master != null)
				master.PressedCancel();
			grid.ClearElements();
		}
	}
	
	public override void PressedCancel()
	{
		DisplayUIElement(false);
	}
	
	/// <summary>
	/// Rebuilds the list; the base puts the scrolling camera back at the start of it.
	/// </summary>
	public virtual void RebuildTags()
	{
		tCam.transform.localPosition = tCamPos;
	}
	
	/// <summary>
	/// Fills the grid's panels from the menu's list.
	/// </summary>
	protected virtual void SetupPanels()
	{
	}
	
	/// <summary>
	/// A panel's button was pressed; its UISendIntMessageOnClick sends the panel's id.
	/// </summary>
	protected virtual void PressedPanelButton(int id)
	{
	}
	
	public virtual void ShowTooltip(FSPlayer p, bool on)
	{
		statTooltip.SetActiveRecursively(on);
	}
}
