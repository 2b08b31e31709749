using UnityEngine;

/// <summary>
/// The panel behind the menus. Its collider takes the presses that scroll the world;
/// Manager_UI.EnableWorldScroll switches that collider on and off.
/// </summary>
public class BackgroundPanel : UI_Element {

	public override UI_ElementTypes UI_ElementType { get { return UI_ElementTypes.BACKGROUND_PANEL; } }
}
