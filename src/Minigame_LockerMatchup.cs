/*
 * Memory-matching minigame over lockers: each pair of lockers hides the same random item, and the
 * player opens two at a time. Update watches for two open, unmatched lockers, scores them as a
 * match or a miss, then locks input for a 2-second notice before closing the doors or marking the
 * lockers matched. The game is won when every pair is matched and lost after maxFails misses.
 * Coins build up in the reward during play, while GetRewards pays by match count, and a debug
 * OnGUI with replay runs only when no Manager_Game is present.
 */
using UnityEngine;
using System.Collections;

public class Minigame_LockerMatchup : Minigame {
	public GameObject[] itemPrefabs;
	public GameObject[] lockerObjects;
	public AudioClip matchSound, noMatchSound, startSound, timerSound;

	private bool win = false;
	private bool match, reporting;
	private int matches, totalMatches;
	private int attempts;
	/// <summary>
	/// The two lockers currently open and being compared; open1 is always filled first.
	/// </summary>
	private Locker open1, open2;
	public GameCam cam;
	public float gameLength = 60;
	public float camBlendTime = 2f;
	private float gameTime;

	public LockerMatchUI_Fails failUI;
	public int maxFails = 3;
	private int fails;

	/// <summary>
	/// Every Locker found under lockerObjects, in discovery order; indexes into this list serve as
	/// locker IDs for SetLockerItems.
	/// </summary>
	private ArrayList lockers = new ArrayList();

	/// <summary>
	/// Time.time at which the last match result was shown; it starts far in the past, so no notice
	/// is pending.
	/// </summary>
	private float notifiedAt = -100, noticeLength = 2f;

	/// <summary>
	/// Each match adds 3 coins, and every 5th attempt subtracts 1.
	/// </summary>
	private int coinPerMatch = 3;
	private int coinPenalty = 1;

	private bool standalone = true;

	public Rect guiArea			= new Rect(0, 0, 512, 512);
	public Rect timerArea		= new Rect(0, 0, 256, 32);
	public Rect matchesArea		= new Rect(0, 0, 256, 32);
	public Rect attemptsArea	= new Rect(0, 0, 256, 32);
	public Rect coinsArea		= new Rect(0, 0, 256, 32);
	private Rect reportArea		= new Rect(0, 0, 256, 32);
	private Rect button0Area	= new Rect(0, 0, 80, 32);
	private Rect button1Area	= new Rect(0, 0, 80, 32);

	public override MinigameType minigameType {
		get { return MinigameType.LOCKER_MATCHUP; }
	}

	/// <summary>
	/// The debug GUI is shown only when no Manager_Game exists.
	/// </summary>
	public override void Start() {
		base.Start();

		if (FindObjectOfType(typeof(Manager_Game)) != null)
			this.standalone = false;

		this.StartupLogic();
	}

	private void StartupLogic() {
		fails = 0;
		if (failUI != null)
			failUI.Reset();

		gameTime = 0;

		this.reward = new MinigameReward(0, 0, 0, 0, 0, 0);

		//get all the locker objects
		for (int i = 0; i < lockerObjects.Length; i++) {
			// Each locker receives the shared item prefab list before it is registered.
			Locker[] lks = lockerObjects[i].GetComponentsInChildren<Locker>();
			foreach (Locker lk in lks) {
				lk.ItemPrefabs = this.itemPrefabs;
				lockers.Add(lk);

			}
		}
		// Lockers stay unclickable until StartMinigame deals the items.
		EnableLockers(false);

		//find camera
		if (cam == null)
			cam = (GameCam)FindObjectOfType(typeof(GameCam));

		// Integer division: 8 lockers give 4 pairs, and 9 lockers also give 4.
		totalMatches = lockers.Count / 2;
	}

	/// <summary>
	/// Deals a distinct random item ID to each pair of lockers, placed on two distinct random
	/// lockers. For example, 8 lockers run the outer loop for j = 0, 2, 4 and 6, using 4 items.
	/// There must be at least as many item prefabs as pairs, otherwise the ID loop cannot find an
	/// unused ID.
	/// </summary>
	private void SetLockerItems() {
		ArrayList usedID = new ArrayList();
		ArrayList usedLocker = new ArrayList();
		
		int id = -1;
		int lockerID = -1;
		for (int j = 0; j + 1 < lockers.Count; j += 2) {
			//get new id
			do {
				// Retries until it finds an ID that no earlier pair has used.
				id = Random.Range(0, itemPrefabs.Length);
			} while (usedID.Contains(id));
			usedID.Add(id);
			
			for (int i = 0; i < 2; i++) {
				// Picks only lockers that have not been given an item yet in this deal.
				do {
					lockerID = Random.Range(0, lockers.Count);
				} while (usedLocker.Contains(lockerID));
				((Locker)lockers[lockerID]).ItemID = id;
				usedLocker.Add(lockerID);
			}
		}
	}

	private void Update() {
		if (miniGameState == miniGameStates.PLAYING) {
            analyticGameTime += Time.deltaTime;
            gameTime += Time.deltaTime;

			// Reaching maxFails misses ends the game as a loss and locks the lockers.
			if (fails >= maxFails) {
				win = false;
				miniGameState = miniGameStates.POSTGAME;

				GetComponent<AudioSource>().PlayOneShot(this.timerSound);
				EnableLockers(false);

			}
			else {
				if (!reporting) {
					// References to lockers whose doors have since closed are dropped, so a new
					// pair can be chosen.
					if (open1 && !open1.IsOpen)
						open1 = null;
					if (open2 && !open2.IsOpen)
						open2 = null;

					//if a locker is open, check to see if another locker is already open
					foreach (Locker lk in lockers) {
						// Matched lockers stay open but are skipped, so only the new pair is
						// compared.
						if (lk.IsOpen && !lk.Matched) {
							if (open1 == null)
								open1 = lk;
							else if (lk != open1 && open2 == null) {
								open2 = lk;
							}
						}
					}

					//should two lockers be open
					if (open1 && open2) {
						// Sets reporting so the pair is scored once; further checks wait until the
						// notice ends.
						reporting = true;
						attempts++;

						// Lockers holding the same item ID count as a match.
						match = (open1.ItemID == open2.ItemID);


						//on match
						if (match) {
							matches++;

							this.reward.Reward_coin += this.coinPerMatch;
							GetComponent<AudioSource>().PlayOneShot(this.matchSound);
						}
						//on miss
						else {
               	            if (failUI != null)
								failUI.DisplayFail();

							fails++;
							Debug.Log("Fail! - " + fails);

							GetComponent<AudioSource>().PlayOneShot(this.noMatchSound);
						}
						EnableLockers(false);

						// Starts the notice timer; the penalty applies on attempts 5, 10, 15 and
						// so on. For example, 5 attempts with 3 matches leave 3 × 3 − 1 = 8 coins.
						notifiedAt = Time.time;
						if (attempts % 5 == 0) {
							this.reward.Reward_coin -= this.coinPenalty;
						}
					}
				}
				else {
					// After noticeLength seconds the pair is resolved and input is re-enabled.
					if ((Time.time - notifiedAt) >= noticeLength) {
						reporting = false;

						//if no match, close those lockers
						if (!match) {
							// A miss shuts both doors, so those lockers can be chosen again.
							open1.CloseDoor();
							open2.CloseDoor();
						}
						//if a match, store that they've been matched
						else {
							open1.Matched = true;
							open2.Matched = true;
						}

						// Both references are cleared before the next scan, and the camera returns
						// to its origin.
						open1 = open2 = null;
						EnableLockers(true);
						cam.BlendToOrigin(camBlendTime, true);
					}
				}

				// Checked on every playing frame, so the game ends as soon as the last pair is
				// counted, without waiting for the notice to finish.
				if (matches == totalMatches) {
					cam.BlendToOrigin(camBlendTime, true);

					win = true;
					miniGameState = miniGameStates.POSTGAME;

				}
			}
		}
		else if (miniGameState == miniGameStates.POSTGAME) {
			
		}
	}

	/// <summary>
	/// Items are dealt again on every start, so a replay gets a fresh layout.
	/// </summary>
	public override void StartMinigame() {
		SetLockerItems();
		EnableLockers(true);
		miniGameState = miniGameStates.PLAYING;

		GetComponent<AudioSource>().PlayOneShot(this.startSound);

		Debug.Log("LockerMatchup started");
	}

	public override void OnMinigameComplete() {
		base.OnMinigameComplete();
	}

	public override void OnCallback() {}
	public override void OnCallback(int playerChoice) {}

	public override int GetScore() {
		return matches;
	}

	public override bool GetWin() {
		return win;
	}

	public override float GetTime() {
		return gameTime;
	}

	public override string statBoostCatagory {
		get { return "Rebounding"; }
	}

	/// <summary>
	/// Pays 100 coins per match and rebounding stars: 1 to 3 matches give that many stars, and 4
	/// matches give 5. For example, 3 matches give 300 coins and 3 stars.
	/// </summary>
	public override MinigameReward GetRewards() {
		int m = matches;
		int stars = 0;
		if (m == 1) {
			stars = 1;
		}
		else if (m == 2) {
			stars = 2;
		}
		else if (m == 3) {
			stars = 3;
		}
		else if (m == 4) {
			stars = 5;
		}

		return new MinigameReward(0, m * 100, 0, 0, stars, 0);
	}

	public override MinigameStat[] GetStats() {
		MinigameStat[] stats = new MinigameStat[3];
		stats[0] = new MinigameStat("Time Taken", (int)gameTime);
		stats[1] = new MinigameStat("Misses", fails);
		stats[2] = new MinigameStat("Matches", matches);

		return stats;
	}

	/// <summary>
	/// Turns clicking on or off for every registered locker at once.
	/// </summary>
	private void EnableLockers(bool enabled) {
		foreach (Locker lk in lockers) {
			lk.Clickable = enabled;
		}
	}

	private void OnGUI() {
		if (!standalone)
			return;

		GUI.BeginGroup(guiArea);
		GUI.Label(timerArea, "Time: " + (int)gameTime);
		GUI.Label(matchesArea, "Matches: " + matches);
		GUI.Label(attemptsArea, "Attempts: " + attempts);
		GUI.Label(coinsArea, "Coins: " + reward.Reward_coin);
		GUI.EndGroup();

		if (miniGameState == miniGameStates.PLAYING) {
			if (reporting) {
				reportArea.x = Screen.width * 0.5f - 10;
				reportArea.y = Screen.height * 0.5f;
				if (match)
					GUI.Label(reportArea, "Match Made!");
				else
					GUI.Label(reportArea, "Incorrect Match!");
			}
		}
		else if (miniGameState == miniGameStates.POSTGAME) {
			reportArea.x = Screen.width * 0.5f - 30;
			button0Area.x = Screen.width * 0.4f;
			button0Area.y = reportArea.y + 40;
			button1Area.x = Screen.width * 0.6f;
			button1Area.y = button0Area.y;
			if (win)
				GUI.Label(reportArea, "You matched them all!");
			else
				GUI.Label(reportArea, "You ran out of time!");

			// Replay clears the counters, closes and unmatches every locker and returns to
			// PREGAME; StartMinigame then deals new items and sets PLAYING.
			if (GUI.Button(button0Area, "Keep Going")) {
				reporting = false;
				open1 = null;
				open2 = null;
				match = false;
				matches = 0;
				attempts = 0;
				gameTime = 0;
				fails = 0;
				if (failUI != null)
					failUI.Reset();
				foreach (Locker lk in lockers) {
					lk.CloseDoor();
					lk.Matched = false;
				}

				miniGameState = miniGameStates.PREGAME;
			}
			if (GUI.Button(button1Area, "Quit"))
				this.OnMinigameComplete();
		}
	}
}
