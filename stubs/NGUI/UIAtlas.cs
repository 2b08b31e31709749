// Stand-in for NGUI 2.x: UIAtlas, a set of named sprites; the host fills spriteList with the names it holds.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	public List<string> spriteList = new List<string>();

	/// <summary>The names of the sprites this atlas holds.</summary>
	public BetterList<string> GetListOfSprites() {
		BetterList<string> list = new BetterList<string>();
		foreach (string name in spriteList) list.Add(name);
		return list;
	}
}
