/*
 * Bobs its object up and down without end: at start iTween moves it bounceDistance up over
 * bounceTime seconds with sine easing, then ping-pongs it back and forth.
 */
using UnityEngine;

public class ArrowTag : MonoBehaviour 
{
    public float bounceDistance = 5;
    public float bounceTime = 0.4f;

	// Use this for initialization
	void Start () 
    {
        iTween.MoveBy( gameObject, iTween.Hash(  "time", bounceTime, 
                                                 "y", bounceDistance, 
                                                 "looptype", iTween.LoopType.pingPong, 
                                                 "easetype", iTween.EaseType.easeInSine ) );

	}
	
	// Update is called once per frame
	void Update () 
    {

	}
}
