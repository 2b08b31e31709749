/// <summary>
/// Player actions that stay locked until the missions teach them. Demolishing and the court menu
/// start locked; Manager_Mission unlocks them on Start from the saved mission progress.
/// </summary>
public static class UserActionLock {

	public enum UserAction {
		DESTROY,
		OPEN_BUILDER,
		OPEN_MENUCOURT,
		OPEN_ROSTER,
		REPAIR
	}

	private static bool[] locked = { true, false, true, false, false };

	/// <summary>
	/// True when the action is allowed.
	/// </summary>
	public static bool CheckAction(UserAction action){
		return !locked[(int)action];
	}

	public static void UnlockAction(UserAction action){
		locked[(int)action] = false;
	}
}
