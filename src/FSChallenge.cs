/*
 * Describes a challenge between two players. Challenger, game name, target score and date are
 * plain fields, while ID, challengee, completion, completed score and seen flag are packed into
 * one semicolon-joined string. The getters split that string lazily and parse each field by its
 * position.
 */
using System;

public class FSChallenge
{
    public string challengerID, challengeGame, challengeMisc;
    public int challengeScore;

    public System.DateTime challengeDate;

    public FSChallenge() { }

    public FSChallenge(string newID, string newChallengerID,string newChallengeeID, string newChallengeGame, int targetScore, System.DateTime newChallengeTime) {
        challengerID = newChallengerID;
        challengeGame = newChallengeGame;
        challengeScore = targetScore;
        challengeDate = newChallengeTime;

        SetMiscInfo(newID, newChallengeeID, false, 0, false);
    }

    //Setting data values
    public void SetMiscInfo(string ID, string ChallengeeID, bool completed, int completedScore, bool seen) {
        // Example: SetMiscInfo("c1", "p2", false, 0, false) gives "c1;p2;False;0;False". Clearing
        // dataArray forces the next read to split the new string.
        challengeMisc = ID + ";" + ChallengeeID + ";" + completed + ";" + completedScore + ";" + seen;
        dataArray = null;
    }

    //Getting data values
    private string[] dataArray;
    private  string[] miscDataArray { 
        get{
            // Splits only once per string value; challengeMisc must already be set here, because
            // Split on a null string throws.
            if (dataArray == null) {
                dataArray = challengeMisc.Split(';');
            }
            return dataArray;
        }
    }

    public string getID() {
        return miscDataArray[0];
    }

    public string getChallengeeID() {
        return miscDataArray[1];
    }

    public bool getCompleted() {
        return bool.Parse(miscDataArray[2]);
    }

    public int getCompletedScore() {
        return int.Parse(miscDataArray[3]);
    }

    public bool getSeen() {
        return bool.Parse(miscDataArray[4]);
    }
}
