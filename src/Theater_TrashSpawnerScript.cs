/*
 * Keeps throwing random trash prefabs from this object's position while the Theater GUI manager
 * reports time left, waiting a random minSpawnTime to maxSpawnTime seconds between throws. When
 * time runs out, it checks once per frame until time is positive again.
 */
using UnityEngine;
using System.Collections;

public class Theater_TrashSpawnerScript : MonoBehaviour
{
    public GameObject[] trash;

    public float maxSpawnTime = 4f;
    public float minSpawnTime = 2f;

    public Theater_GUIManager guiManager;

    public float minForce;
    public float maxForce;

    public float minTorque;
    public float maxTorque;


    public float zForce;


    // Use this for initialization
    void Start()
    {
        StartCoroutine(SpawnTrashCoroutine());
    }

    IEnumerator SpawnTrashCoroutine()
    {
        while (true)
        {
            while (guiManager.RemainingTime > 0f)
            {
                Vector3 spawnPos = transform.position;
                // xMod lies in [-1,1], and the x force of -0.8*xMod pushes back toward the
                // spawner's centre; for example, an offset of +0.5 gets a force of -0.4.
                float xMod = (Random.value - .5f) * 2;
                spawnPos.x += xMod;

                GameObject trashObj = Instantiate(trash[Random.Range(0, trash.Length)], spawnPos, Quaternion.identity);
                trashObj.GetComponent<Rigidbody>().AddForce(-xMod * .8f, Random.Range(minForce, maxForce), zForce);

                trashObj.GetComponent<Rigidbody>().AddTorque(Random.Range(minTorque, maxTorque), Random.Range(minTorque, maxTorque), Random.Range(minTorque, maxTorque));

                yield return new WaitForSeconds(Random.Range(minSpawnTime, maxSpawnTime));
            }

            yield return null;
        }
    }
}
