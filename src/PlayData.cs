/// <summary>
/// Stat indexes into FSPlayer.GetMinStats(): shooting, blocking, ball handling, rebounding and
/// the total of the four.
/// </summary>
public static class PlayData {
	public const int SHOOTING_STAT = 0;
	public const int DEFENSE_STAT = 1;
	public const int HANDLE_STAT = 2;
	public const int REBOUND_STAT = 3;
	public const int OVERALL_STAT = 4;
}
