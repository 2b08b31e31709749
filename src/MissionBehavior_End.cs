using UnityEngine;

/// <summary>
/// The kind of behavior a Mission runs when it is completed. Mission finds it among its children
/// by this type; it does nothing of its own.
/// </summary>
public class MissionBehavior_End : MissionBehavior {
}
