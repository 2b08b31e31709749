/// <summary>
/// Team data shared by the roster screens.
/// </summary>
public static class TeamData {

	/// <summary>
	/// The team levels, numbered as FSPlayer.teamLevel (0 to 3).
	/// </summary>
	public enum Levels{
		STREET,
		HIGH_SCHOOL,
		COLLEGE,
		PROFESSIONAL
	}
}
