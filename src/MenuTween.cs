/*
 * Snaps each item to its start transform, then tweens it to its end transform with iTween, using
 * that item's time and delay. All arrays are matched by index to items, so each must be at least
 * as long as items.
 */
using UnityEngine;

public class MenuTween : MonoBehaviour
{
    public Transform[] items;
    public Transform[] endPos;
    public Transform[] startPos;
    public float[] times;
    public float[] delays;

    // Start is called before the first frame update
    void Start()
    {
        // move the items to their start positions
        int i = 0;
        foreach (Transform t in items)
        {
            t.transform.position = startPos[i].position;
            t.transform.rotation = startPos[i].rotation;
            i++;
        }

        startTween();
    }

    public void startTween()
    {
        int i = 0;
        foreach (Transform t in items)
        {
            // Move and rotate get the same time, delay and easing, so each item's position and
            // rotation arrive together.
            iTween.MoveTo(t.gameObject, iTween.Hash("position", endPos[i].position, "time", times[i], "easetype", "easeOutSine", "delay", delays[i]));
            iTween.RotateTo(t.gameObject, iTween.Hash("rotation", endPos[i].rotation.eulerAngles, "time", times[i], "easetype", "easeOutSine", "delay", delays[i]));
            i++;
        }

    }
}
