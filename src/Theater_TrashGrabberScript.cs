/*
 * Lets the player drag "Trash"-tagged objects with the left mouse button and throw them on
 * release. A press raycasts from the cursor to grab one, and holding moves it under the cursor
 * each frame. Release pushes it by the cursor movement since the previous Update, whose position
 * is saved at the end of every frame.
 */
using UnityEngine;

public class Theater_TrashGrabberScript : MonoBehaviour {

    Theater_TrashScript currentGrab;
    bool grabbing;
    Vector3 prevPos;


	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButton(0))
        {
            if (!grabbing)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out hit, 200f))
                {
                    if (hit.collider.tag == "Trash")
                    {
                        currentGrab = hit.collider.gameObject.GetComponent<Theater_TrashScript>();
                        currentGrab.ToggleGrabbed(true);

                        grabbing = true;
                    }
                }
            }
            else if (grabbing)
            {
                Vector3 mousePos = Input.mousePosition;
                mousePos.z = 6.4f;

                currentGrab.SetPosition(Camera.main.ScreenToWorldPoint(mousePos));
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            grabbing = false;

            if (currentGrab)
            {
                // Example: a cursor moving from (100,200) to (130,180) gives (30,-20), which is
                // flipped to (-30,-20) and applied as a force of (-3,-2,0).
                Vector3 forceDir = Input.mousePosition - prevPos;
                forceDir.x = -forceDir.x;

                currentGrab.GetComponent<Rigidbody>().AddForce(forceDir / 10f);
                currentGrab.ToggleGrabbed(false);
                currentGrab = null;
            }
        }

        prevPos = Input.mousePosition;
	}
}
