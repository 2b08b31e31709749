/*
 * Piece of trash that the grabber drags and releases. Touching any trigger destroys it, and a
 * trigger tagged "Score" first tells that receptacle whether the trash is recyclable.
 */
using UnityEngine;

public class Theater_TrashScript : MonoBehaviour {

    public bool isRecyclable;

    float grabbedZPos = -11f;
	
    void OnTriggerEnter(Collider collider)
    {
        //trash can gets score, other triggers just destroy
        if (collider.tag == "Score")
        {
            collider.GetComponent<Theater_RecepticleScript>().Score(isRecyclable);
        }

        Destroy(gameObject);
    }
    
    public void ToggleGrabbed(bool grabbed)
    {
        if (grabbed)
        {
            // With its collider off while held, the trash fires no triggers and so is not
            // destroyed while dragged.
            gameObject.GetComponent<Collider>().enabled = false;
            gameObject.GetComponent<Rigidbody>().useGravity = false;
        }
        else
        {
            gameObject.GetComponent<Collider>().enabled = true;
            gameObject.GetComponent<Rigidbody>().useGravity = true;
        }
    }
    
    public void SetPosition(Vector3 pos)
    {
        pos.z = grabbedZPos;
        transform.position = pos;
    }
}
