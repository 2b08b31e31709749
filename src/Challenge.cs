using System;

/// <summary>
/// Holds the live challenge fields; myData is the mirror that gets saved.
/// </summary>
public class Challenge {
	//Challenge parell Data
	public string ID;				//challenge ID
	public string challenger_ID;	//User ID of challenge create
	public string challengee_ID;	//User ID of challenge target
	public string challenge_Name;	//Name of challenge, should follow a challengeType.challengeID format
	public int score_target;		//Score that the challenge has to beat

	//Challenge saved data
	public int score_completed;	//Score that the challengee reach when or if completed the challenge
	public bool completed;		//If the challengee have completed the challenge
	public bool seen;			//If the UPPER player has seen this challenge
	public DateTime challengeDate;

	public FSChallenge myData;

	/// <summary>
	/// Create a new Challenge.
	/// </summary>
	/// <param name="newID">New I.</param>
	/// <param name="newChallenger_ID">New challenger I.</param>
	/// <param name="newChallengee_ID">New challengee I.</param>
	/// <param name="newChallenge_Name">New challenge name.</param>
	/// <param name="newScore_target">New score target.</param>
	/// <param name="newChallengeDate">New challenge date.</param>
	public Challenge(string newID, string newChallenger_ID, string newChallengee_ID, string newChallenge_Name, int newScore_target, DateTime newChallengeDate) {
		ID = newID;
		challenger_ID = newChallenger_ID;
		challengee_ID = newChallengee_ID;
		challenge_Name = newChallenge_Name;
		score_target = newScore_target;

		score_completed = 0;
		completed = false;
		seen = false;
		challengeDate = newChallengeDate;
	}

	/// <summary>
	/// Expects at least nine fields in a fixed order: ID, challenger, challengee, name, target
	/// score, date, completed score, completed flag, seen flag. Fewer throws, and bad numbers or
	/// dates throw from Parse.
	/// </summary>
	public Challenge(string[] serverData){
		ID = serverData[0];
		challenger_ID = serverData[1];
		challengee_ID = serverData[2];
		challenge_Name = serverData[3];
		score_target = int.Parse(serverData[4]);
		challengeDate = DateTime.Parse(serverData[5]);
		score_completed = int.Parse(serverData[6]);
		// Only the exact text "0" reads as false; any other value, such as "false" or "", counts
		// as true.
		completed = (serverData[7].Equals("0"))? false : true;
		seen = (serverData[8].Equals("0"))? false : true;
		// Builds myData right away so a server-built challenge can be saved without a further
		// call.
		UpdateSaveData();
	}

	public void CopyValues(Challenge target){
		ID							= target.ID;
		challenger_ID				= target.challenger_ID;
		challengee_ID		= target.challengee_ID;
		challenge_Name		= target.challenge_Name;
		score_target		= target.score_target;
		challengeDate	= target.challengeDate;

		score_completed	= target.score_completed;
		completed 		= target.completed;
		seen 			= target.seen;
		// Refresh myData before saving locally, or the save would write the old values.
		UpdateSaveData();
		FSSave.SaveLocal();
	}

	/// <summary>
	/// Reuses the existing myData so any reference already held to it sees the new values.
	/// </summary>
	public void UpdateSaveData(){
		if(myData == null){
			myData = new FSChallenge();
		}

		myData.challengerID	= challenger_ID;
		myData.challengeGame	= challenge_Name;
		myData.challengeDate = challengeDate;
		myData.challengeScore = score_target;

		myData.SetMiscInfo(ID, challengee_ID, completed, score_completed, seen);
	}

	public FSAccount getChallengerAccount(){
		return FSSave.Data.FindByChatID(challenger_ID);
	}

	public FSAccount getChallengeeAcount(){
		return FSSave.Data.FindByChatID(challengee_ID);
	}
}
