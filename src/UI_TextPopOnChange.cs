/*
 * Pops a label when updateText sets new text. The scale grows by popRate each frame until it
 * passes maxScale times the original, then shrinks back and snaps to the original size.
 */
using UnityEngine;

public class UI_TextPopOnChange : MonoBehaviour
{
	UILabel label;
	enum states{grow, shrink}
	states state;
	Vector3 originalScale;
	bool pop;
	Transform localTransform;
	float popRate = 1.25f;
	float maxScale = 3;

	// Use this for initialization
	void Start()
	{
		localTransform = gameObject.transform;

		label = gameObject.GetComponent<UILabel>();

		originalScale = localTransform.localScale;
	}

	// Update is called once per frame
	void Update()
	{
		if (pop)
		{
			switch (state)
			{
			case states.grow :
				
				// Counted in frames, not time: at 1.25 the scale passes 3x after five frames
				// (about 3.05x) and then shrinks back over about as many.
				if (localTransform.localScale.magnitude <= (originalScale * maxScale).magnitude)
				{
					localTransform.localScale *= popRate;
				}
				else
					state = states.shrink;
				break;
				
				
			case states.shrink :
				
				if (localTransform.localScale.magnitude > originalScale.magnitude)
				{
					localTransform.localScale *= (1 / popRate);
				}
				else
				{
					localTransform.localScale = originalScale;
					
					pop = false;
				}
				
				break;
			}
		}
	}

	public void updateText(string newText)
	{
		label.text = newText;
		
		state = states.grow;
		
		pop = true;
	}
}
