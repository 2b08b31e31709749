// Stand-in for the Unity engine: LayerMask, a bit set of layers, and the table of layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers; a project's own layer names get the user layers 8.. in the order first asked for.
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int s_NextUserLayer = 8;

		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

		public static int NameToLayer(string layerName) {
			lock (s_Layers) {
				int layer;
				if (!s_Layers.TryGetValue(layerName, out layer)) {
					layer = s_NextUserLayer++;
					s_Layers.Add(layerName, layer);
				}
				return layer;
			}
		}
	}
}
