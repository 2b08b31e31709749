// Stand-in for NGUI 2.x: UITextList, a list of text lines (a chat log).
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour {
	readonly List<string> mLines = new List<string>();

	/// <summary>The lines added so far, oldest first.</summary>
	public IList<string> lines { get { return mLines.AsReadOnly(); } }

	public void Add(string text) {
		mLines.Add(text);
	}

	public void Clear() {
		mLines.Clear();
	}
}
