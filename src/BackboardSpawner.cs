using UnityEngine;
using System.Collections;

public class BackboardSpawner : MonoBehaviour
{
    public GameObject[] backboards_Bad;
    public GameObject backboards_Normal;
    public BackboardMover[] movers;

    private BackBoardBreakerGUIManager guiManager;
    private float totalTime; // Total Time Controls how fast the backboards shows.
    
    public float minTimeInterval = 1.0f;
    public float maxTimeInterval = 3.0f;
    
    void Start()
    {
        guiManager = Camera.main.GetComponent<BackBoardBreakerGUIManager>();
        totalTime = guiManager.maxRemainingTime;
        StartCoroutine(SpawnBackboardCoroutine());
    }
    IEnumerator SpawnBackboardCoroutine()
    {
        while (true)
        {
            // Spawns only while a round clock is running; between rounds it waits a frame and
            // checks again.
            while (guiManager.RemainingTime > 0.0f)
            {
                int nextMover = Random.Range(0, movers.Length);
                Debug.Log("Spawning Backboard!");
                // The max is exclusive, so this is 1 or 2: an even chance of a bad board.
                int badBoardChance = Random.Range(1, 3);
                if (badBoardChance == 1)
                {
                    movers[nextMover].SetAndMoveBackboard(Instantiate(backboards_Bad[Random.Range(0, backboards_Bad.Length)]));
                }
                else
                {
                    movers[nextMover].SetAndMoveBackboard(Instantiate(backboards_Normal));
                }
                // Gaps shrink as the round runs: the factor is 1 at the start and near 0.5 at the
                // end, so a 2 s roll gives 2 s then about 1 s.
                float nextTime = Random.Range(minTimeInterval, maxTimeInterval) * Mathf.Lerp(0.5f, 1.0f, guiManager.RemainingTime / totalTime);
                Debug.Log("Next time: " + nextTime);
                yield return new WaitForSeconds(nextTime);
            }
            yield return null;
        }
    }
}
