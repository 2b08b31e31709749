using System;
using UnityEngine;

/// <summary>
/// Persistent singleton that reads held key chords each frame and runs developer shortcuts, only
/// for accounts listed in theChosenOnes.
/// </summary>
public class CHEATER : MonoBehaviour {
	
	public static CHEATER instance;
	
	private StatStrip stats;
	public FSCoach coach;
	private Card card;
	public bool cheatEnabled=false;
	
	public string[] theChosenOnes;
	
	// Use this for initialization
	void Start () {
		
		// A second copy, such as one in a reloaded scene, destroys its whole GameObject so only
		// the first instance keeps handling input.
		if(instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		} else {
			instance = this;
		}
		
		// Survives scene loads, so the whitelist check is rerun on every level load rather than
		// only once.
		DontDestroyOnLoad(this);
		
		cheatCheck();
	}
	
	void OnLevelWasLoaded(int level)
	{
		cheatCheck();
	}
	
	void cheatCheck()
	{
		// Reset first so the flag is true only when the currently loaded account matches; an empty
		// list or missing save data leaves it false.
		cheatEnabled=false;
		
		foreach(string id in theChosenOnes){
			if(FSSave.Data!=null){
				if(FSSave.Data.account.facebookId!=null){
				if(FSSave.Data.account.facebookId.Equals(id)){
					cheatEnabled=true;
				}
				}
			}
		}
		
	}

	
	// Update is called once per frame
	void Update () {
		
		// Checked each frame too, as the account signed in may change without a level load.
		cheatCheck();
		if(cheatEnabled){
		
			//WIN A GAME
			if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.E) && Input.GetKey(KeyCode.R))
			{
				
				Debug.Log("CHEAT: Win STARS");
				
				// Player controllers finish as winners and opponent controllers are finished
				// separately, so both sides end together.
				PlayerController[] go = (PlayerController[])FindObjectsOfType(typeof(PlayerController));
				
				foreach(PlayerController p in go){
					if(!p.isOpponent){ p.FinishGame(true);} else {
					
						p.FinishOpponent();
					
					}	
				}
				
			}
			
			//DAILY REWARD r, 1
			//Advances the Daily Reward by a day
			 if (Input.GetKey(KeyCode.R) && Input.GetKeyDown(KeyCode.Alpha1)){
			
				Debug.Log ("CHEAT: Daily Reward");
				FSTimeKeeping.Cheat_AddDay();
			
			 }
			
			//COMPLETE TUTORIAL m 1
			//Completes the Tutorial
			if (Input.GetKey(KeyCode.M) && Input.GetKeyDown(KeyCode.Alpha1)){
			
				Debug.Log ("CHEAT: Complete Tutorial");
				Manager_Mission.Cheat_CompleteMission(9);
			
				}
			
			//UNLOCK HIGH SCHOOL p 1
			//Unlocks the High School Story Mode
			if (Input.GetKey(KeyCode.P)  && Input.GetKeyDown(KeyCode.Alpha1)){
				
				Debug.Log ("CHEAT: Unlocked HighSchool");
				
				// Mathf.Max only raises the reached level, never lowers progress already past this
				// stage.
				int levelReached = Mathf.Max(FSSave.GetLevelReached(),1);
				FSSave.SetLevelReached(levelReached);
				
			}
			//COMPLETE HIGH SCHOOL m 2
			//Completes the High School Story Mode
			if (Input.GetKey(KeyCode.M) && Input.GetKeyDown(KeyCode.Alpha2)){
			
				Debug.Log ("CHEAT: Complete High School");
				
				int levelReached = Mathf.Max(FSSave.GetLevelReached(),1);
				FSSave.SetLevelReached(levelReached);
				
				Manager_Mission.Cheat_CompleteMission(36);
			}
			
			//UNLOCK COLLEGE p 3
			//Unlocks the College Story Mode
			 if (Input.GetKey(KeyCode.P) && Input.GetKeyDown(KeyCode.Alpha3)){
				
				Debug.Log ("CHEAT: Unlocked College");
				
				int levelReached = Mathf.Max(FSSave.GetLevelReached(),2);
				FSSave.SetLevelReached(levelReached);
			 }
			
			//COMPLETE COLLEGE m 3
			//Completes the College Story Mode
			 if (Input.GetKey(KeyCode.M) && Input.GetKeyDown(KeyCode.Alpha3)){
				
				Debug.Log ("CHEAT: Complete College");
				
				int levelReached = Mathf.Max(FSSave.GetLevelReached(),2);
				FSSave.SetLevelReached(levelReached);

				Manager_Mission.Cheat_CompleteMission(1093);
			}
			
			//UNLOCK PRO p 4
			//Unlocks the Pro Story Mode
			 if (Input.GetKey(KeyCode.P) && Input.GetKeyDown(KeyCode.Alpha4)){
				
				Debug.Log ("CHEAT: Unlocked Pro");
				
				int levelReached = Mathf.Max(FSSave.GetLevelReached(),3);
				FSSave.SetLevelReached(levelReached);
			 }
			
			//COMPLETE THE GAME m 4
			//Completes the Pro Story Mode
			 if (Input.GetKey(KeyCode.M) && Input.GetKeyDown(KeyCode.Alpha4)){
				
				Debug.Log ("CHEAT: Complete College");
				
				int levelReached = Mathf.Max(FSSave.GetLevelReached(),4);
				FSSave.SetLevelReached(levelReached);
				
				Manager_Mission.Cheat_CompleteMission(2118);
			}
			
			//CASH c, a, s, h
			//Gives 10 cash to the coach object and saves it.
			if (Input.GetKey(KeyCode.C) && Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.H))
			{
				
				Debug.Log("CHEAT: Gimme the CASSSSSH!");
				
				// The coach is looked up each time, as loading the save replaces it. StatStrip is
				// looked up lazily and cached; if none exists in the scene the calls below throw.
				coach=FSSave.GetCoach();
				
				if (stats == null){
					stats=(StatStrip)FindObjectOfType(typeof(StatStrip));
				}
				
				// Saved right away so the granted amount persists even if the scene changes before
				// the next save.
				coach.CollectCash(10); FSSave.Save ();
				
				stats.RefreshValues();
				
			}
			
			//COINS c, o, i, n
			//Gives 10000 coins to the coach object and saves it.
			if (Input.GetKey(KeyCode.C) && Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.I) && Input.GetKey(KeyCode.N))
			{
				
				Debug.Log("CHEAT: Gimme the CASSSSSH!");
				
				coach=FSSave.GetCoach();
				
				if (stats == null){
					stats=(StatStrip)FindObjectOfType(typeof(StatStrip));
				}
				
				coach.CollectCoins(10000); FSSave.Save ();
				
				stats.RefreshValues();
				
			}
			
			//STEROIDS s, t, e, r
			//Applies steroids to the current card.
			if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.T) && Input.GetKey(KeyCode.E) && Input.GetKey(KeyCode.R))
			{
				
				Debug.Log("CHEAT: Steroids!");
				
				// Cached after the first lookup, so a Card replaced later by a new scene is not
				// picked up until the cached reference reads as null.
				if (card == null){
					card = (Card)FindObjectOfType(typeof(Card)); 
					
				}
				card.Steroids();
				
			}
			
			//PRACTICE TIME
			if(Input.GetKey(KeyCode.P)&&Input.GetKey(KeyCode.R)&&Input.GetKey(KeyCode.A)&&Input.GetKey(KeyCode.C)){
				
				Debug.Log("CHEAT: Practice!");
			
				Manager_Players m=(Manager_Players)FindObjectOfType(typeof(Manager_Players));
				m.CompleteAllPractice();
				
			}
			
			//INJURED!
			if(Input.GetKey(KeyCode.I)&&Input.GetKey(KeyCode.N)&&Input.GetKey(KeyCode.J)&&Input.GetKey(KeyCode.U)){
				// Applies to player index 0 only, every frame the chord is held.
				Manager_Game.pManager.SetInjured(0 ,.01f);
			}
			
			//FANS!
			if(Input.GetKey(KeyCode.F)&&Input.GetKey(KeyCode.A)&&Input.GetKey(KeyCode.N)&&Input.GetKey(KeyCode.S)){
				
				coach=FSSave.GetCoach();
				
				if (stats == null){
					stats=(StatStrip)FindObjectOfType(typeof(StatStrip));
				}
				
				coach.CollectFans(10); FSSave.Save ();
				
				stats.RefreshValues();
				
			}
		}
		
	} // END UPDATE
	
} // END CLASS
