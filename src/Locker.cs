using UnityEngine;

/// <summary>
/// One locker of the matchup: a click opens its door and shows its item inside; CloseDoor shuts it
/// and takes the item away. A locker left without an item (ItemID -1) opens empty.
/// </summary>
public class Locker : MonoBehaviour {
	public Transform door;
	public Transform itemPoint;
	public float openAngle = 110;

	private GameObject[] itemPrefabs;
	private GameObject item;
	private Quaternion closedRotation;
	private bool isOpen, matched, clickable;
	private int itemID = -1;

	public bool IsOpen {
		get { return isOpen; }
	}

	public bool Matched {
		get { return matched; }
		set { matched = value; }
	}

	public int ItemID {
		get { return itemID; }
		set { itemID = value; }
	}

	public GameObject[] ItemPrefabs {
		set { itemPrefabs = value; }
	}

	public bool Clickable {
		set { clickable = value; }
	}

	void Awake() {
		closedRotation = door.localRotation;
	}

	// Sent by the UI camera when the locker's collider is clicked or tapped.
	void OnClick() {
		if (!clickable || isOpen)
			return;

		isOpen = true;
		door.localRotation = closedRotation * Quaternion.Euler(0, openAngle, 0);
		if (itemID >= 0)
			item = Instantiate(itemPrefabs[itemID], itemPoint);
	}

	public void CloseDoor() {
		isOpen = false;
		door.localRotation = closedRotation;
		if (item != null)
			Destroy(item);
		item = null;
	}
}
