/*
 * Trophy room screen whose cancel closes it and reloads the current game environment.
 */
using UnityEngine;

public class TrophyRoom : UI_Element {

    // UI_Element Properties
    public override UI_ElementTypes UI_ElementType { get { return UI_ElementTypes.TROPHY_ROOM_UI; } }

    // UI_Element Callbacks

    public override void PressedCancel() {
        DisplayUIElement(false);
        Manager_Game.LoadEnvironment(Manager_Game.currentEnvironment);
    }
}
