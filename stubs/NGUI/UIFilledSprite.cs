// Stand-in for NGUI 2.x: UIFilledSprite, a sprite drawn filled to a fraction (keeps the fraction; draws nothing).
using UnityEngine;

public class UIFilledSprite : UISprite {
	float mFillAmount = 1f;

	/// <summary>The filled fraction, kept between 0 and 1.</summary>
	public float fillAmount {
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
