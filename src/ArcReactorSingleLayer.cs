/*
 * Stores one serialized layer index and turns it into a bit mask for layer-based queries.
 */
using UnityEngine;

[System.Serializable]
public class ArcReactorSingleLayer {
	[SerializeField]
	int m_LayerIndex;

	public int LayerIndex
	{
		get { return m_LayerIndex; }
	}
	
	/// <summary>
	/// Only 1 through 31 are accepted. Any other value, including 0, is ignored and the current
	/// index is kept.
	/// </summary>
	public void Set(int _layerIndex) {
		if(_layerIndex > 0 && _layerIndex < 32) {
			m_LayerIndex = _layerIndex;
		}
	}

	public int Mask
	{
		// Example: index 8 gives 1 << 8 = 256.
		get { return 1 << m_LayerIndex;}
	}
}
