/*
 * When any collider enters the hoop trigger, tells every PlayerController in the scene that a shot
 * was made, then blends one of three net animations at random.
 */
using UnityEngine;

public class netTrigger : MonoBehaviour
{
	public GameObject net;

	void OnTriggerEnter(Collider other)
	{
		PlayerController[] controllers = FindObjectsOfType(typeof(PlayerController)) as PlayerController[];

        foreach (PlayerController pc in controllers)
        {
            // Unity's bool check skips controllers that have been destroyed.
            if (pc)
            {
                pc.MadeShot();
            }
        }
		
		switch( (int)(Random.value * 3.0f) )
		{
		case 0:
			net.GetComponent<Animation>().Blend("front");
			break;
		case 1:
			net.GetComponent<Animation>().Blend("left");
			break;
		case 2:
			net.GetComponent<Animation>().Blend("right");
			break;
		}
	}
}
