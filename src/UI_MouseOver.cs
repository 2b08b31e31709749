using UnityEngine;

public class UI_MouseOver : MonoBehaviour
{
	public GameObject selector;
	
	// Use this for initialization
	void Start()
	{
		// The highlight starts hidden and is shown only while the mouse is over this object.
		selector.SetActiveRecursively(false);
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void OnMouseOver()
	{
		
		selector.SetActiveRecursively(true);
	}

	public void OnMouseExit()
	{
		selector.SetActiveRecursively(false);
	}


}
