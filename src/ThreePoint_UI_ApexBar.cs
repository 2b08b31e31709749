using UnityEngine;

public class ThreePoint_UI_ApexBar : MonoBehaviour
{
	public UIFilledSprite fgSprite;
	
	Vector3					defaultSize;
	Vector3					defaultPos;
	
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	/// <summary>
	/// Input is a percentage, clamped to 0..100, then mapped to a fill of 0..1. For example, 45
	/// gives 0.45.
	/// </summary>
	public void setPercentage(int newPercent)
	{
		newPercent = Mathf.Clamp(newPercent, 0, 100);
		fgSprite.fillAmount = newPercent / 100.0f;
	}
	
	public void setColor(Color newColor)
	{
		fgSprite.color = newColor;
	}
}
