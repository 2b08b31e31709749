using UnityEngine;
using System.Collections;

/// <summary>
/// Throws a random tip-off object (a basketball or something to leave alone) up between the hands
/// while a round runs. Each throw lets the player's hand swipe once and sends the other hand after
/// it, so the player has to get there first.
/// </summary>
public class TipOff_ObjectSpawner : MonoBehaviour
{
    public GameObject[] objects;

    public TipOff_HandControl playerHand;
    public TipOff_EnemyHand enemyHand;

    public float minSpawnTime = 2f;
    public float maxSpawnTime = 3f;

    public Vector3 throwForce = new Vector3(0, 300f, 0);

    // Thrown objects are cleared away after this many seconds.
    private float objectLifeTime = 5f;

    private TipOff_GUIManager guiManager;

    void Start()
    {
        guiManager = Camera.main.GetComponent<TipOff_GUIManager>();
        StartCoroutine(SpawnObjectCoroutine());
    }

    /// <summary>
    /// Throws only while the round timer runs; between rounds it checks once per frame.
    /// </summary>
    IEnumerator SpawnObjectCoroutine()
    {
        while (true)
        {
            while (guiManager.RemainingTime > 0f)
            {
                GameObject thrownObject = Instantiate(objects[Random.Range(0, objects.Length)], transform.position, Quaternion.identity);
                thrownObject.GetComponent<Rigidbody>().AddForce(throwForce);
                Destroy(thrownObject, objectLifeTime);

                playerHand.CanSwipe = true;
                enemyHand.Swipe();

                yield return new WaitForSeconds(Random.Range(minSpawnTime, maxSpawnTime));
            }

            yield return null;
        }
    }
}
