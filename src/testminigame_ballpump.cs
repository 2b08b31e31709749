/*
 * Runs a timed ball-pumping game as a small state machine. In PREGAME the ball and pump stay
 * disabled. StartMinigame records the start time and enables both, and in PLAYING each frame
 * checks for time out, a popped ball, or a finished inflation. Each ending sets win, plays a sound
 * and moves to POSTGAME, which GetWin reports.
 */
using UnityEngine;

/// <summary>
/// This is an example minigame script.
/// </summary>
public class TestMinigame_BallPump : Minigame
{
    public BallInflate ball;
    public Pump pump;
    public AudioClip winSound;
    public AudioClip loseSound;
    public GameObject winParticle;

    public float timeLimit = 20;
	private float startTime;

	private bool win = false;

	public override MinigameType minigameType
	{
		get
		{ return MinigameType.BALL_PUMP; }
	}

    public void Update()
    {
        switch (miniGameState)
        {
            // Re-disabled every frame, so neither part works before StartMinigame.
            case miniGameStates.PREGAME:
                ball.enabled = false;
                pump.enabled = false;
                break;
            case miniGameStates.PLAYING:
                // Time out is checked first: the result then depends only on whether the ball is
                // inflated.
                if ((Time.time - startTime) >= timeLimit)
                {
                    if (ball.Inflated){
						win = true;
                        PlayWinParticle();
                        GetComponent<AudioSource>().PlayOneShot(winSound);
                    } else{
						win = false;
                        GetComponent<AudioSource>().PlayOneShot(loseSound);
                    }

                    ball.enabled = false;
                    miniGameState = miniGameStates.POSTGAME;
                }
                else if (ball.Popped)
                {
					win = false;
                    GetComponent<AudioSource>().PlayOneShot(loseSound);
                    ball.enabled = false;
                    miniGameState = miniGameStates.POSTGAME;
                }
                else if (!pump.Pumping && ball.Inflated)
                {
                    win = true;
                    PlayWinParticle();
                    GetComponent<AudioSource>().PlayOneShot(winSound);
                    ball.enabled = false;
                    miniGameState = miniGameStates.POSTGAME;
                }
                break;
            case miniGameStates.POSTGAME:
                break;
            default:
                break;
        }
    }

    private void PlayWinParticle()
    {
        // winParticle must contain a ParticleSystem in itself or a child.
        ParticleSystem ps = Instantiate(winParticle, ball.transform.position, winParticle.transform.localRotation).GetComponentInChildren<ParticleSystem>();
        ps.Play();
    }

	// call at the start of the minigame to begin
	public override void StartMinigame()
	{
		startTime = Time.time;
		ball.enabled = true;
		pump.enabled = true;
		miniGameState = miniGameStates.PLAYING;
	}

	// return the player score
	public override int GetScore()
	{
		return 0;
	}
	
	// return time
	public override float GetTime()
	{
		// Keeps counting after the game ends: 25 s after the start with a 20 s limit it returns
		// -5.
		return timeLimit - (Time.time - startTime);
	}

	public override void OnCallback()
	{
		
	}
	
	public override void OnCallback(int playerChoice)
	{
		
	}
	
	//return the rewards to be applied
	public override MinigameReward GetRewards(){
		return null;
	}
	
	//determine if the player has won
	public override bool GetWin(){
		return win;
	}
	
	public override string statBoostCatagory {
		get {
			return "Ball Handling";
		}
	}

}
