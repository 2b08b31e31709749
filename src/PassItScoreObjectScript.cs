/*
 * Marks a scoring target: on Activate it spawns particles, plays its sound, and adds one to the
 * manager's 1-, 2- or 3-point counter.
 */
using UnityEngine;

public class PassItScoreObjectScript : MonoBehaviour {

    public int scoreValue;
    public GameObject successParticles;
    public PassItGUIManager manager;

    public void Start()
    {
        if(manager == null)
        {
            manager = FindObjectOfType(typeof(PassItGUIManager)) as PassItGUIManager;
        }
    }

    public void Activate()
    {
        Vector3 pos = this.transform.position;
        pos.x += 10;
        // The particles are placed 10 units along x and parented to this object, so they move with
        // it.
        GameObject part = Instantiate(successParticles, pos, this.transform.rotation);
        part.transform.parent = this.transform;
        this.GetComponent<AudioSource>().Play();
        Debug.Log("PassItScoreObjectScript: " + scoreValue);

        // Values other than 1, 2 or 3 change no counter, and the manager's Score is never changed
        // here.
        switch (scoreValue)
        {
            case (1):
                manager.stat_1point++;
                Debug.Log(manager.stat_1point);
                break;
            case (2):
                manager.stat_2point++;
                Debug.Log(manager.stat_2point);
                break;
            case (3): 
                manager.stat_3point++;
                Debug.Log(manager.stat_3point);
                break;
            default: 
                break;

        }
    }

}
