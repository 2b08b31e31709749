using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the court's sim game: your team (TeamA) against an AI team (TeamB) over four quarters.
/// Each quarter both teams pick an offence and a defence play. A play type beats the next one in
/// Play.PlayType's order and the last beats the first (AGGRO beats CONTROL, CONTROL beats TECH,
/// TECH beats AGGRO); the plays' bonuses then move how each side shoots, steals and rebounds.
/// </summary>
public class SimManager : Recieves_Callback {

	/// <summary>
	/// One side of a sim game: its players, the plays picked for the quarter, the bonuses those
	/// plays give and its stats. courtPlayers, tipSpots and paths are the side's players on the
	/// court, with one tip-off spot and one play path each.
	/// </summary>
	[System.Serializable]
	public class SimTeam {
		public CourtAI[] courtPlayers = new CourtAI[0];
		public Transform[] tipSpots = new Transform[0];
		public SimPlayPath[] paths = new SimPlayPath[0];

		public FSPlayer[] players = new FSPlayer[0];
		public Play offensePlay;
		public Play defensePlay;

		//This side's bonus in your offence's match-up and in your defence's match-up, as the
		//outcome panels show them
		public float offensiveAdv;
		public float defensiveAdv;

		public teamStats stats = new teamStats();
	}

	public SimTeam TeamA = new SimTeam();
	public SimTeam TeamB = new SimTeam();

	//Seconds the players run their plays before the quarter's results show
	public float quarterLength = 4.0f;

	public bool runningSim;

	//Your offence against their defence, and their offence against your defence
	public Playbook.PlayOutcome PlayerOutcome;
	public Playbook.PlayOutcome OpponentOutcome;

	const int QUARTERS = 4;
	//Index of the whole game in teamStats.teamGameStats
	const int GAME = 4;
	//Possessions of each team in a quarter
	const int POSSESSIONS = 10;

	int curQ;
	Playbook playbook;

	/// <summary>
	/// The quarter last played, 1 to 4; 0 before the first.
	/// </summary>
	public int CurQ{
		get{ return curQ; }
	}

	/// <summary>
	/// Street games are three on three; the teams of every higher level play five on five.
	/// </summary>
	public int NumPlayersForLevel(int level){
		if(level == (int)TeamData.Levels.STREET){
			return 3;
		}

		return 5;
	}

	/// <summary>
	/// Starts a game of your players against an AI team built from them: each AI player has the
	/// stats of your player in the same slot, so the plays decide the game. The array is kept as
	/// given.
	/// </summary>
	public void InitializeGameAgainstAI(FSPlayer[] players){
		TeamA.players = players;
		TeamB.players = new FSPlayer[players.Length];

		for(int i = 0; i < players.Length; i++){
			FSPlayer opponent = new FSPlayer();
			// A negative ID marks a player that is never saved.
			opponent.playerID = -1;
			opponent.ballHandling = players[i].ballHandling;
			opponent.shooting = players[i].shooting;
			opponent.rebounding = players[i].rebounding;
			opponent.blocking = players[i].blocking;
			TeamB.players[i] = opponent;
		}

		TeamA.stats = new teamStats();
		TeamB.stats = new teamStats();

		curQ = 0;
		runningSim = true;

		SetupCourtPlayers(TeamA);
		SetupCourtPlayers(TeamB);
		SetPlayersToTipPos();
	}

	/// <summary>
	/// Routes the play by its own kind, to the team's offence or defence.
	/// </summary>
	public void SetPlayForTeam(Play play, SimTeam team){
		if(play.offensive){
			team.offensePlay = play;
		}else{
			team.defensePlay = play;
		}
	}

	public void SetPlayersToTipPos(){
		PlaceForTip(TeamA);
		PlaceForTip(TeamB);
	}

	/// <summary>
	/// Plays the next quarter with the plays TeamA was given: the AI picks its plays, both
	/// match-ups are resolved into the outcomes and bonuses, and the quarter's stats are written.
	/// The players then run their paths, and the results panel shows quarterLength seconds later.
	/// </summary>
	public void CalcQuarterFull(){
		if(playbook == null){
			playbook = (Playbook) FindObjectOfType(typeof(Playbook));
		}

		curQ++;
		int q = curQ - 1;

		// The AI runs the plays in list order, one of each list per quarter.
		TeamB.offensePlay = playbook.PlayListOffense[q % playbook.PlayListOffense.Count];
		TeamB.defensePlay = playbook.PlayListDefense[q % playbook.PlayListDefense.Count];

		PlayerOutcome = GetOutcome(TeamA.offensePlay, TeamB.defensePlay);
		OpponentOutcome = GetOutcome(TeamB.offensePlay, TeamA.defensePlay);

		// Each side gets its own play's bonus for itself plus the other play's bonus for the
		// opponent.
		bool offenseWins = PlayerOutcome == Playbook.PlayOutcome.OFFENSE_WINS;
		bool defenseWins = PlayerOutcome == Playbook.PlayOutcome.DEFENSE_WINS;
		TeamA.offensiveAdv = PlayerBonus(TeamA.offensePlay, offenseWins) + OppBonus(TeamB.defensePlay, defenseWins);
		TeamB.offensiveAdv = PlayerBonus(TeamB.defensePlay, defenseWins) + OppBonus(TeamA.offensePlay, offenseWins);

		offenseWins = OpponentOutcome == Playbook.PlayOutcome.OFFENSE_WINS;
		defenseWins = OpponentOutcome == Playbook.PlayOutcome.DEFENSE_WINS;
		TeamA.defensiveAdv = PlayerBonus(TeamA.defensePlay, defenseWins) + OppBonus(TeamB.offensePlay, offenseWins);
		TeamB.defensiveAdv = PlayerBonus(TeamB.offensePlay, offenseWins) + OppBonus(TeamA.defensePlay, defenseWins);

		PlayPossessions(TeamA, TeamB, q, TeamA.offensiveAdv - TeamB.offensiveAdv);
		PlayPossessions(TeamB, TeamA, q, TeamB.defensiveAdv - TeamA.defensiveAdv);

		SumGame(TeamA.stats);
		SumGame(TeamB.stats);

		StartCoroutine(PlayQuarter());
	}

	/// <summary>
	/// Your players' stat gains from the game, in StatsEarnedPanel's order: ball handling,
	/// shooting, rebounding, blocking, then loyalty, attitude, endurance and game sense, which
	/// players do not have and so stay 0. A win gives 1 to each of the four; on top of that comes
	/// 1 ball handling per 20 shots taken, 1 shooting per 10 made, 1 rebounding per 10 rebounds
	/// and 1 blocking per 4 steals. Every player of the team gets the gains, and the save is
	/// written.
	/// </summary>
	public int[] CalcStatGrowth(){
		teamStats.GameStats game = TeamA.stats.teamGameStats[GAME];
		int win = game.points > TeamB.stats.teamGameStats[GAME].points ? 1 : 0;

		int[] growth = new int[8];
		growth[0] = game.shotsTaken / 20 + win;
		growth[1] = game.shotsMade / 10 + win;
		growth[2] = game.rebounds / 10 + win;
		growth[3] = game.steals / 4 + win;

		foreach(FSPlayer p in TeamA.players){
			p.ballHandling += growth[0];
			p.shooting += growth[1];
			p.rebounding += growth[2];
			p.blocking += growth[3];
		}

		FSSave.Data.simGamesPlayed++;
		FSSave.Save();

		return growth;
	}

	public void EndGame(){
		StopAllCoroutines();
		runningSim = false;
		curQ = 0;

		LeaveCourt(TeamA);
		LeaveCourt(TeamB);

		// Ends as a minigame does without reloading, so the player stays at the court.
		Manager_Game.instance.OnMinigameRestart((Minigame)FindObjectOfType(typeof(DummySimGame)));
	}

	/// <summary>
	/// The play purchase dialog of MenuSim.Purchase answers here; choice 0 is YES.
	/// </summary>
	public override void OnCallback(int playerChoice){
		if(playerChoice == 0){
			((MenuSim)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_SIM)[0]).PurchaseConfirmed();
		}
	}

	public override void OnCallback(){
	}

	Playbook.PlayOutcome GetOutcome(Play offense, Play defense){
		int o = (int)offense.playType;
		int d = (int)defense.playType;

		if(o == d){
			return Playbook.PlayOutcome.TIE;
		}
		if((o + 1) % 3 == d){
			return Playbook.PlayOutcome.OFFENSE_WINS;
		}
		return Playbook.PlayOutcome.DEFENSE_WINS;
	}

	// A play that wins its match-up gives its advantage bonuses; a tie or a loss its normal ones.
	float PlayerBonus(Play play, bool won){
		return won ? play.advPlayerBonus : play.disPlayerBonus;
	}

	float OppBonus(Play play, bool won){
		return won ? play.advOppBonus : play.disOppBonus;
	}

	/// <summary>
	/// The attacking team's possessions of quarter q. Stats are on a 0 to 100 scale, so a 20 point
	/// gap moves a rate by 0.1; edge (the attacker's bonus less the defender's) adds straight onto
	/// the rates. A steal ends a possession; the rest are shots, of which a share made as threes
	/// by the shooting stat, and the misses are rebounded by either side.
	/// </summary>
	void PlayPossessions(SimTeam attack, SimTeam defend, int q, float edge){
		float shooting = Average(attack.players, PlayData.SHOOTING_STAT);
		float handling = Average(attack.players, PlayData.HANDLE_STAT);
		float attackRebounding = Average(attack.players, PlayData.REBOUND_STAT);
		float blocking = Average(defend.players, PlayData.DEFENSE_STAT);
		float defendRebounding = Average(defend.players, PlayData.REBOUND_STAT);

		int steals = Mathf.RoundToInt(POSSESSIONS * Mathf.Clamp(0.1f + (blocking - handling) / 200f - edge, 0f, 0.5f));
		int shots = POSSESSIONS - steals;
		int made = Mathf.RoundToInt(shots * Mathf.Clamp(0.45f + (shooting - blocking) / 200f + edge, 0.1f, 0.9f));
		int threes = Mathf.RoundToInt(made * shooting / 200f);
		int misses = shots - made;
		int offensiveRebounds = Mathf.RoundToInt(misses * Mathf.Clamp(0.3f + (attackRebounding - defendRebounding) / 200f + edge, 0f, 1f));

		teamStats.GameStats a = attack.stats.teamGameStats[q];
		a.shotsTaken = shots;
		a.shotsMade = made;
		a.shotPercent = (float)made / shots;
		a.threePointers = threes;
		a.points = made * 2 + threes;
		a.rebounds += offensiveRebounds;

		teamStats.GameStats d = defend.stats.teamGameStats[q];
		d.rebounds += misses - offensiveRebounds;
		d.steals += steals;
	}

	float Average(FSPlayer[] players, int stat){
		float sum = 0;
		foreach(FSPlayer p in players){
			sum += p.GetMinStats()[stat];
		}
		return sum / players.Length;
	}

	// The whole game so far, from the quarters.
	void SumGame(teamStats stats){
		teamStats.GameStats game = new teamStats.GameStats();

		for(int i = 0; i < QUARTERS; i++){
			teamStats.GameStats quarter = stats.teamGameStats[i];
			game.points += quarter.points;
			game.threePointers += quarter.threePointers;
			game.rebounds += quarter.rebounds;
			game.steals += quarter.steals;
			game.shotsTaken += quarter.shotsTaken;
			game.shotsMade += quarter.shotsMade;
		}
		game.shotPercent = (float)game.shotsMade / game.shotsTaken;

		stats.teamGameStats[GAME] = game;
	}

	IEnumerator PlayQuarter(){
		RunPaths(TeamA);
		RunPaths(TeamB);

		yield return new WaitForSeconds(quarterLength);

		ShowResults();
	}

	/// <summary>
	/// Fills MenuSim's results panel and shows it: the quarter's stats, or after the last quarter
	/// the whole game with the winner or loser tag for your team (neither on a tie).
	/// </summary>
	void ShowResults(){
		MenuSim menu = (MenuSim)Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_SIM)[0];
		bool gameOver = curQ >= QUARTERS;
		int shown = gameOver ? GAME : curQ - 1;

		menu.teamAStats.SetLabels(TeamA.stats, shown);
		menu.teamBStats.SetLabels(TeamB.stats, shown);
		menu.teamAName.text = "YOUR TEAM";
		menu.teamBName.text = "OPPONENT";
		menu.resultsPanelTitle.text = gameOver ? "FINAL SCORE" : "QUARTER " + curQ + " RESULTS";

		menu.SendMessage("TransitionToResults");

		// Set after the panel opens, since opening it may turn its children on.
		int scoreA = TeamA.stats.teamGameStats[GAME].points;
		int scoreB = TeamB.stats.teamGameStats[GAME].points;
		menu.winnerTag.SetActiveRecursively(gameOver && scoreA > scoreB);
		menu.loserTag.SetActiveRecursively(gameOver && scoreA < scoreB);
	}

	void SetupCourtPlayers(SimTeam team){
		for(int i = 0; i < team.courtPlayers.Length; i++){
			// Slots past the team size stay off the court.
			bool playing = i < team.players.Length;
			team.courtPlayers[i].gameObject.SetActiveRecursively(playing);

			if(playing){
				team.courtPlayers[i].GetComponent<PlayerSetup>().SetPlayer(team.players[i]);
				team.courtPlayers[i].MyPlayer = team.players[i];
				team.courtPlayers[i].InSim = true;
			}
		}
	}

	void PlaceForTip(SimTeam team){
		for(int i = 0; i < team.players.Length && i < team.courtPlayers.Length; i++){
			// Processing off keeps the player out of its own court routine; it only follows paths.
			team.courtPlayers[i].SetProcessing(false);
			team.courtPlayers[i].transform.position = team.tipSpots[i].position;
		}
	}

	void RunPaths(SimTeam team){
		for(int i = 0; i < team.players.Length && i < team.courtPlayers.Length; i++){
			team.courtPlayers[i].StartPath(team.paths[i]);
		}
	}

	void LeaveCourt(SimTeam team){
		for(int i = 0; i < team.courtPlayers.Length; i++){
			team.courtPlayers[i].gameObject.SetActiveRecursively(false);
		}
	}
}
