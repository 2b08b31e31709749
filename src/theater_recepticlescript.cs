using UnityEngine;

public class Theater_RecepticleScript : MonoBehaviour
{
    public AudioClip successClip;
    public AudioClip failClip;
    public GameObject successEffect;

    public bool isRecycling;

    public int scoreValue;

    public Theater_GUIManager guiManager;

    
    public void Score(bool isRecyclable)
    {
        // If the object is recyclable and this recepticle is a recyle container
        // OR the object is trash & it is a trash receptacle
        if ((isRecyclable && isRecycling) || (!isRecyclable && !isRecycling))
        {
            GetComponent<AudioSource>().clip = successClip;
            GetComponent<AudioSource>().Play();
            // The Score setter ignores changes unless the game is PLAYING, so late landings
            // neither add score nor play any special effect; they still count in the stats.
            guiManager.Score += scoreValue;
			
			if(isRecyclable){
				guiManager.stat_RecyclableLanded++;
			}else
			{
				guiManager.stat_TrashLanded++;	
			}
			
            if (successEffect) Instantiate(successEffect, transform.position, transform.rotation);
        }
        // Otherwise, fail. 
        else
        {
			// Wrong bin: no points are taken away, only the stat counts up.
			guiManager.stat_WrongTrash++;
            GetComponent<AudioSource>().clip = failClip;
            GetComponent<AudioSource>().Play();
        }
    }
}
