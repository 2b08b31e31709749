// Stand-in for NGUI 2.x: UITexture, a widget drawing one material (keeps the material; draws nothing).
using UnityEngine;

public class UITexture : UIWidget {
	public Material material;
}
