using UnityEngine;

/// <summary>
/// Makes the rows of a list: instantiates prefab as many times as asked under parentTrans, each
/// one normalOffset after the last, starting a new row every tableWidth items (0 keeps one row),
/// each row nextRowOffset after the last.
/// </summary>
public class GridInstantiater : MonoBehaviour
{
	public GameObject prefab;
	public Transform parentTrans;
	public Vector3 normalOffset;
	public Vector3 nextRowOffset;
	public int tableWidth;
	
	private GameObject[] gridInstances;
	
	/// <summary>
	/// The rows made by the last InstantiateElements; null before the first.
	/// </summary>
	public GameObject[] GridInstances
	{
		get { return gridInstances; }
	}
	
	public void InstantiateElements(int count)
	{
		ClearElements();
		
		gridInstances = new GameObject[count];
		for(int i = 0; i < count; i++)
		{
			GameObject element = Instantiate(prefab, parentTrans);
			if(tableWidth > 0)
			{
				element.transform.localPosition = normalOffset * (i % tableWidth) + nextRowOffset * (i / tableWidth);
			}
			else
			{
				element.transform.localPosition = normalOffset * i;
			}
			gridInstances[i] = element;
		}
	}
	
	public void ClearElements()
	{
		if(gridInstances == null)
			return;
		
		foreach(GameObject element in gridInstances)
		{
			// Hidden at once, so bounds taken before the end of the frame leave it out.
			element.SetActiveRecursively(false);
			Destroy(element);
		}
		gridInstances = new GameObject[0];
	}
}
