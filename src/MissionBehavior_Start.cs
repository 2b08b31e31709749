using UnityEngine;

/// <summary>
/// The kind of behavior a Mission runs when it is unlocked (with doStartBehavior) and, unless it
/// has its own onSelectBehavior, when it is selected. Mission finds it among its children by this
/// type; it does nothing of its own.
/// </summary>
public class MissionBehavior_Start : MissionBehavior {
}
