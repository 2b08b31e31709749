// Stand-in for NGUI 2.x: UITextList, a list of text lines shown in a label (a chat log).
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour {
	/// <summary>Shows the lines, one per row, when set.</summary>
	public UILabel textLabel;

	readonly List<string> mLines = new List<string>();

	/// <summary>The lines added so far, oldest first.</summary>
	public IList<string> lines { get { return mLines.AsReadOnly(); } }

	public void Add(string text) {
		mLines.Add(text);
		UpdateLabel();
	}

	public void Clear() {
		mLines.Clear();
		UpdateLabel();
	}

	void UpdateLabel() {
		if (textLabel != null) textLabel.text = string.Join("\n", mLines);
	}
}
