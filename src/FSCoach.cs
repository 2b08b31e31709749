/// <summary>
/// The coach's saved currencies (cash, coins, fans) and the number of player slots on the court.
/// </summary>
public class FSCoach {
	public int cash;
	public int coins;
	public int fans;
	// A new career starts with a Street sim team's slots (SimManager.NumPlayersForLevel)
	public int numPlayerSlots = 3;

	public int GetCash(){
		return cash;
	}

	public int GetCoins(){
		return coins;
	}

	public int GetFans(){
		return fans;
	}

	public void CollectCash(int a){
		cash += a;
	}

	public void CollectCoins(int a){
		coins += a;
	}

	/// <summary>
	/// Fan missions read the new total when the FANS mission event arrives.
	/// </summary>
	public void CollectFans(int a){
		fans += a;
		if(Manager_Game.mManager != null){
			Manager_Game.mManager.SendMissionEvent(Mission.MissionType.FANS, a);
		}
	}

	public void SpendCash(int a){
		cash -= a;
	}

	public void SpendCoins(int a){
		coins -= a;
	}
}
