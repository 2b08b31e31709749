/*
 * Shows the fail marks in order: each DisplayFail call reveals the next mark, and Reset hides all
 * marks and restarts the count.
 */
using UnityEngine;

public class LockerMatchUI_Fails : MonoBehaviour
{
	public GameObject[] FailMarks;
	private int currentIndex = 0;
	
	public void Reset ()
	{
		currentIndex = 0;
		foreach (GameObject g in FailMarks)
		{
			g.SetActiveRecursively(false);
		}
	}
	
	public void DisplayFail()
	{
		DisplayFail(currentIndex);
		++currentIndex;
	}
	
	public void DisplayFail(int index)
	{
		FailMarks[index].SetActiveRecursively(true);
		return;
	}
}
