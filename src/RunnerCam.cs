using UnityEngine;

/// <summary>
/// Follows the target on x only, keeping its starting y and z.
/// </summary>
public class RunnerCam : MonoBehaviour {
    public GameObject target;
    Vector3 newPos = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        newPos = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        newPos.x = target.transform.position.x;
        this.transform.position = newPos;
    }
}
