using UnityEngine;
using System.Collections;

public class BackboardBreaker_Basketball : MonoBehaviour
{
    private Transform targetTransform;
    
    public void SetTarget(Transform target)
    {
        targetTransform = target;
        StartCoroutine(SeekTarget(target));
    }
    /// <summary>
    /// Flies to the target in 0.3 s, following it as it moves; a board that left its path and was
    /// removed on the way is not hit.
    /// </summary>
    private IEnumerator SeekTarget(Transform target)
    {
        float t = 0.0f;
        float travelTime = 0.3f;
        Vector3 startPosition = transform.position;
        GetComponent<AudioSource>().Play();
        while (t < 1.0f && target != null)
        {
            t += Time.deltaTime / travelTime;
            transform.position = Vector3.Lerp(startPosition, target.position, t);
            yield return null;
        }
        // Deal with the target.
        if (target != null)
        {
            target.parent.parent.gameObject.GetComponent<BackboardBreaker_Backboard>().OnHit();
        }
        // Kept for two seconds after the hit before removal.
        yield return new WaitForSeconds(2.0f);
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        GetComponent<AudioSource>().Play();
    }
}
