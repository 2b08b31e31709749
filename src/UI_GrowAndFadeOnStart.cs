using UnityEngine;

public class UI_GrowAndFadeOnStart : MonoBehaviour
{
	Vector3 originalScale;
	bool on;
	bool init;
	float startTime;
	float growTime = 1.0f;
	float growRate = 1.025f;

	// Use this for initialization
	void Start()
	{
	}

	// Called when the object is activated
	public void OnEnable()
	{
		// The first OnEnable only records the scale and hides the object. Each later activation
		// plays the grow-and-hide effect.
		if (!init)
		{
			originalScale = gameObject.transform.localScale;
			init = true;
			gameObject.SetActiveRecursively(false);
		}
		else
		{
			gameObject.transform.localScale = originalScale;
			
			startTime = Time.time;
			on = true;
		}	
	}

	// Update is called once per frame
	void Update()
	{
		if (on)
		{
			// The scale grows by 2.5% per frame, so the final size depends on frame rate. After
			// growTime the object hides itself.
			gameObject.transform.localScale *= growRate;
			
			if (Time.time - startTime >= growTime)
			{
				gameObject.SetActiveRecursively(false);
			}
		}
	}
}
