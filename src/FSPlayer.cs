/*
 * Models one career-mode team member as plain ints: appearance codes, four skill stats, team
 * level, and a training or injury state, with enum overloads to set and read them. GenerateNew
 * rolls a random player and takes an ID from FSSave. GetMesh maps gender, race and variant to a
 * mesh index. CheckAdvancement and GetPointsNeeded judge the stats against the current team level.
 * TransferUp reports mission events, raises teamLevel and saves.
 */
using UnityEngine;
using System;

/*
* Class that represents a player on a team in the Freestyle game's career mode
*/
public class FSPlayer {
	public int race, gender, fNameIndex, lNameIndex;
	
	public int ballHandling, shooting, rebounding, blocking;
	
	public int playerID;
	
	public int altNum;

	public int playerState;

	/// <summary>
	/// A value of -1 matches no case in CheckAdvancement or GetPointsNeeded, so a player at -1
	/// never qualifies to advance and gets -1 points needed.
	/// </summary>
	public int teamLevel = -1; 

	public DateTime trainingCompleteTime;

	public int trainingAttribute,trainingAttributeIncrease;

	/// <summary>
	/// Values 0 to 3 are stored in playerState. The int overload accepts any number, and
	/// GetPlayerState casts it back without checking.
	/// </summary>
	public enum playerStates
	{
		NORMAL = 0,
		TRAINING,
		INJURED,
		TEAM_PRACTICE
	}

	public void SetPlayerState(playerStates newState)
	{
		playerState = (int)newState;
	}

	public void SetPlayerState(int newState)
	{
		playerState = newState;
	}

	public playerStates GetPlayerState()
	{
		return (playerStates)playerState;
	}

	public enum trainingAttributes
	{
		BALL_HANDLING = 0,
		SHOOTING,
		REBOUNDING,
		BLOCKING
	}

	public void SetPlayerTrainingAttribute(trainingAttributes newAttribute)
	{
		trainingAttribute = (int)newAttribute;
	}

	public void SetPlayerTrainingAttribute(int newAttribute)
	{
		trainingAttribute = newAttribute;
	}

	public trainingAttributes GetPlayerTrainingAttribute()
	{
		return (trainingAttributes)trainingAttribute;
	}

    /// <summary>
    /// GetMesh returns member ordinals, so reordering or inserting members changes which mesh index
    /// an existing player gets.
    /// </summary>
    public enum femaleMeshes
    {
        ASIAN,
        BLACK,
        HISP,
        WHITE,
        WHITE_VAR01
    }
    
    public enum maleMeshes
    {
        ASIAN,
        BLACK,
        BLACK_ALT01,
        HISP,
        HISP_ALT01,
        WHITE,
        WHITE_ALT01
    }
	
	/// <summary>
	/// race stores these ordinals. MAX is a count of the races, not a race itself.
	/// </summary>
	public enum PlayerRace{
		WHITE,
		BLACK,
		HISPANIC,
		ASIAN,
		MAX
	}

	/// <summary>
	/// race is rolled over the PlayerRace values, the races 0 to 3 that GetMesh maps for both
	/// genders.
	/// </summary>
	private static int numFaces = (int)PlayerRace.MAX;
	/// <summary>
	/// Thresholds for the average of the four stats that CheckAdvancement applies at team levels 0
	/// to 3.
	/// </summary>
	private const float ADVANCE_HIGHSCHOOL = 25,ADVANCE_COLLEGE = 50,ADVANCE_PRO = 75,ADVANCE_RETIRE = 90;
	private const int MIN_STARTING_STAT = 10, MAX_STARTING_STAT = 15;
	
	public void GenerateNew(){
		// Int Random.Range excludes its upper bound, so race is 0 to 3 and altNum is 0 to 2.
		race = UnityEngine.Random.Range(0,numFaces);
		altNum = UnityEngine.Random.Range(0,3);
		fNameIndex = UnityEngine.Random.Range(0,FSNames.allFirstNames.Length);
		lNameIndex = UnityEngine.Random.Range(0,FSNames.allLastNames.Length);
		
		// The +1 makes the excluded bound 16, so each stat lands between 10 and 15 inclusive.
		ballHandling = UnityEngine.Random.Range(MIN_STARTING_STAT,MAX_STARTING_STAT+1);
		shooting = UnityEngine.Random.Range(MIN_STARTING_STAT,MAX_STARTING_STAT+1);
		rebounding = UnityEngine.Random.Range(MIN_STARTING_STAT,MAX_STARTING_STAT+1);
		blocking = UnityEngine.Random.Range(MIN_STARTING_STAT,MAX_STARTING_STAT+1);

		teamLevel = -1;
		
		playerID = FSSave.GeneratePlayerID();
	}
	public string GetName(){
		return FSNames.allFirstNames[fNameIndex] + " " + FSNames.allLastNames[lNameIndex];
	}
	/// <summary>
	/// Gender 0 uses maleMeshes and any other gender uses femaleMeshes. Example: gender 0, race 1
	/// (BLACK), altNum 1 returns BLACK_ALT01, which is 2. For races with variants, an altNum other
	/// than 0 or 1 logs an error and falls back to the base mesh.
	/// </summary>
	public int GetMesh(){
		if(gender == 0){
				switch (race){
					case (int)PlayerRace.ASIAN:
						return (int)maleMeshes.ASIAN;
					case (int)PlayerRace.BLACK:
						if(altNum == 0)
							return (int)maleMeshes.BLACK;
						else if(altNum == 1)
							return (int)maleMeshes.BLACK_ALT01;
						Debug.LogError("No mesh for black male player variant " + altNum + " found.");
						return (int)maleMeshes.BLACK;
						
					case (int)PlayerRace.HISPANIC:
						if(altNum == 0)
							return (int)maleMeshes.HISP;
						else if(altNum == 1)
							return (int)maleMeshes.HISP_ALT01;
						Debug.LogError("No mesh for hispanic male player variant " + altNum + " found.");
						return (int)maleMeshes.HISP;
					case (int)PlayerRace.WHITE:
						if(altNum == 0)
							return (int)maleMeshes.WHITE;
						else if(altNum == 1)
							return (int)maleMeshes.WHITE_ALT01;
						Debug.LogError("No mesh for white male player variant " + altNum + " found.");
						return (int)maleMeshes.WHITE;
				}
		}else{
			switch(race){
				case (int)PlayerRace.ASIAN:
					return (int)femaleMeshes.ASIAN;
				case (int)PlayerRace.BLACK:
					return (int)femaleMeshes.BLACK;
				case (int)PlayerRace.HISPANIC:
					return (int)femaleMeshes.HISP;
				case (int)PlayerRace.WHITE:
					if(altNum == 0)
						return (int)femaleMeshes.WHITE;
					else if(altNum == 1)
						return (int)femaleMeshes.WHITE_VAR01;
					Debug.LogError("No mesh for white male player variant " + altNum + " found.");
					return (int)femaleMeshes.WHITE;
			}
		}
		// Reached only when race lies outside 0 to 3, for either gender.
		Debug.LogError("Appropriate mesh for player could not be found");
		return 5;
	}
	public int[] GetStats(){
		return new int[]{race,gender,ballHandling,shooting,rebounding,blocking};
	}
	/// <summary>
	/// The order differs from GetStats: shooting, blocking, ballHandling, rebounding, then their
	/// sum.
	/// </summary>
	public int[] GetMinStats(){
		return(new int[]{shooting,blocking,ballHandling,rebounding,shooting+blocking+ballHandling+rebounding});
	}
	/// <summary>
	/// A player whose teamLevel equals FSSave's reached level never advances. Otherwise the average
	/// stat is compared with that level's threshold. Example: stats 20, 25, 30 and 30 average
	/// 26.25, which passes level 0's 25 but not level 1's 50. A teamLevel below 0 or above 3
	/// returns false.
	/// </summary>
	public bool CheckAdvancement(){
		if(teamLevel == FSSave.GetLevelReached()){
			return false;
		}
		float overAll = 0;
		overAll = ballHandling+shooting+rebounding+blocking;
		// overAll is a float, so this division keeps fractions: 105/4 gives 26.25, not 26.
		overAll /= 4;
		switch (teamLevel){
			case 0:
				return overAll >= ADVANCE_HIGHSCHOOL;
			case 1:
				return overAll >= ADVANCE_COLLEGE;
			case 2:
				return overAll >= ADVANCE_PRO;
			case 3:
				return overAll >= ADVANCE_RETIRE;
		}
		
		return false;
	}
	/// <summary>
	/// Sends TRANSFER with this player, then ROSTER, and only then increments teamLevel and saves.
	/// Nothing here checks CheckAdvancement first.
	/// </summary>
	public void TransferUp(){
        Manager_Game .mManager.SendMissionEvent(Mission.MissionType.TRANSFER,this);
		Manager_Game.mManager.SendMissionEvent(Mission.MissionType.ROSTER);
 		teamLevel++;
		FSSave.Save();
	}
	
	public int GetGender(){
		return gender;
	}
	
	/// <summary>
	/// Gets the number of points the player needs before they reach the next level.
	/// </summary>
	/// <returns>
	/// 0 if the player has met the requirement, -1 if there was an error, else it returns the number of points needed
	/// </returns>
	public int GetPointsNeeded(){
		// The limits 100, 200 and 300 are four times the HIGHSCHOOL, COLLEGE and PRO averages.
		// Example: level 1 with stats 40, 50, 45 and 35 totals 170, so it needs 30 more. Level 3
		// and -1 fall to the default and return -1.
		int totalPoints = ballHandling + shooting + rebounding + blocking;
		int maxPoints;
		switch (teamLevel){
			case 0:
				maxPoints = 100;
				break;
			case 1:
				maxPoints = 200;
				break;
			case 2:
				maxPoints = 300;
				break;
			default:
				return -1;
		}
		if(maxPoints <= totalPoints)
			return 0;
		return maxPoints - totalPoints;
	}

    /// <summary>
    /// TEAM_PRACTICE counts as training here; INJURED does not.
    /// </summary>
    public bool IsTraining() {
        return playerState == (int)playerStates.TRAINING || playerState == (int)playerStates.TEAM_PRACTICE;
    }
}
