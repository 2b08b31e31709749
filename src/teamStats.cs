/// <summary>
/// One team's stats in a sim game: teamGameStats holds quarters 0 to 3 and, at 4, the whole game.
/// </summary>
public class teamStats {

	public class GameStats {
		public int points;
		public int threePointers;
		public int rebounds;
		public int steals;
		public int shotsTaken;
		public int shotsMade;
		//shotsMade over shotsTaken, as a fraction
		public float shotPercent;
	}

	public GameStats[] teamGameStats;

	public teamStats(){
		teamGameStats = new GameStats[5];
		for(int i = 0; i < teamGameStats.Length; i++){
			teamGameStats[i] = new GameStats();
		}
	}
}
