/*
 * Holds per-part editor data: ID, cost, currency, name and category.
 */
using UnityEngine;

public class EditorPart : MonoBehaviour {
	// Editor info
	public string partID;
	public int partCost;
	public int partCurrency;
	public string partName;
	public CourtEditor.PartCategory category;
}
