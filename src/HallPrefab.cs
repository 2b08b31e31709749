/*
 * Holds three eight-slot GameObject arrays for a hall's left, center and right.
 */
using UnityEngine;

public class HallPrefab : MonoBehaviour {
    public GameObject[] leftSide = new GameObject[8];
    public GameObject[] center = new GameObject[8];
    public GameObject[] rightSide = new GameObject[8];
}
