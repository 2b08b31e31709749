/*
 * Handles a ball dropping through the three-point hoop. Each entry reports the make to the
 * minigame and to StandaloneGameManager, blends a random net animation and starts floating score
 * and timer sprites. Awake caches the sprites' start positions and colors, and Update fades each
 * float out while lifting it.
 */
using UnityEngine;

public class ThreePointNetTrigger : MonoBehaviour
{
	GameObject			gameBase;
	public GameObject 	net;
	public Collider		blockShot;		// Collider to stop the ball from going back out the goal after leaving the trigger

	HoopStarsScript		hoopStars;
	public GameObject	scoreFloat1;
	public GameObject	scoreFloat2;
	Vector3				scoreInitPos;
	float				scoreAlpha;
	Color				scoreColor;
	bool				scoreIsOne;
	public GameObject	timerFloat;
	Vector3				timerInitPos;
	float				timerAlpha;
	Color				timerColor;

    //Animation
    Animation _anim;

	void Awake()
	{
		scoreInitPos = scoreFloat1.transform.position;
		scoreAlpha = scoreFloat1.GetComponent<UISprite>().color.a;
		scoreColor = scoreFloat1.GetComponent<UISprite>().color;

		timerInitPos = timerFloat.transform.position;
		timerAlpha = timerFloat.GetComponent<UISprite>().color.a;
		timerColor = timerFloat.GetComponent<UISprite>().color;

		hoopStars = (HoopStarsScript) FindObjectOfType (typeof(HoopStarsScript));

		gameBase = GameObject.Find("MinigameBase");

		SetActiveNet(net);
		blockShot.enabled = false;
	}

    public void SetActiveNet(GameObject activeNet)
    {
        net = activeNet;
        _anim = net.GetComponent<Animation>();
    }


	void OnTriggerEnter( Collider other )
	{
		float percent = PlayerScript.instance.getLastShotPercent;
		// 0.965 is the perfect-shot cutoff, the same one ThreePointMinigameScript.MadeShot uses.
		// Only perfect shots burst stars and show the timer float.
		if(percent >= 0.965f)
		{
			hoopStars.DoStarBurst();
			TimerFloat(other);
		}
		ScoreFloat(other);

		// Every collider entering this trigger must carry ThreePointBallScript, because its result
		// is used without a check.
		ThreePointBallScript ball = other.GetComponent<ThreePointBallScript>();

		ball.MadeShot();

		gameBase.GetComponent<ThreePointMinigameScript>().MadeShot(ball.ballScore);
		StandaloneGameManager.Instance.ShotMade(percent >= 0.965f);

		// Random.Range with int bounds excludes the upper one, so it picks 0, 1 or 2, one value
		// for each blend.
		switch( Random.Range(0, 3) )
		{
		case 0:
			_anim.Blend("front");
			break;
		case 1:
			_anim.Blend("left");
			break;
		case 2:
			_anim.Blend("right");
			break;
		}
	}

	void ScoreFloat( Collider other )
	{
		if(other.GetComponent<ThreePointBallScript>() && other.GetComponent<ThreePointBallScript>().ballScore != 0)
		{
			// A score of 1 animates scoreFloat1 and any other nonzero score animates scoreFloat2.
			// Both use scoreFloat1's start position and color.
			scoreIsOne = other.GetComponent<ThreePointBallScript>().ballScore == 1;
			scoreAlpha = 1;
			// The floats face along the flat line from the player to the hoop; the height is
			// zeroed so they stay upright.
			Vector3 direction = this.transform.position - gameBase.GetComponent<ThreePointMinigameScript>().player.transform.position;
			scoreFloat1.transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
			scoreFloat2.transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
		}
	}

	void TimerFloat( Collider other )
	{
		// No timer float is shown after the game has ended.
		if(other.GetComponent<ThreePointBallScript>() && other.GetComponent<ThreePointBallScript>().ballScore != 0 && !gameBase.GetComponent<ThreePointMinigameScript>().IsGameEnded())
		{
			timerAlpha = 1;
		}
	}

	void Update()
	{
		if(scoreAlpha > 0)
		{
			if(scoreIsOne)
			{
				scoreFloat1.GetComponent<UISprite>().color = new Color(scoreColor.r, scoreColor.g, scoreColor.b, scoreAlpha);
				scoreFloat1.transform.position = scoreInitPos + new Vector3(0, 1 - scoreAlpha, 0);
			}
			else
			{
				scoreFloat2.GetComponent<UISprite>().color = new Color(scoreColor.r, scoreColor.g, scoreColor.b, scoreAlpha);
				scoreFloat2.transform.position = scoreInitPos + new Vector3(0, 1 - scoreAlpha, 0);
			}
			// Alpha drops by 0.5 per second, so a float vanishes in two seconds while rising one
			// unit. Example: at alpha 0.4 it sits 0.6 above its start.
			scoreAlpha -= Time.deltaTime * 0.5f;
		}

		if(timerAlpha > 0)
		{
			
				timerFloat.GetComponent<UISprite>().color = new Color(timerColor.r, timerColor.g, timerColor.b, timerAlpha);
				timerFloat.transform.position = timerInitPos + new Vector3(0, 1 - timerAlpha, 0);
			timerAlpha -= Time.deltaTime * 0.5f;
		}
	}
}
