using UnityEngine;

/// <summary>
/// Scene helpers.
/// </summary>
public static class GameUtility
{
    /// <summary>
    /// The first transform below parent (at any depth) with the given name, or null. Inactive
    /// objects are searched only when includeInactive is set.
    /// </summary>
    public static Transform FindTransformByName(Transform parent, string name, bool includeInactive)
    {
        foreach (Transform t in parent.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (t != parent && t.name == name)
                return t;
        }
        return null;
    }
}
