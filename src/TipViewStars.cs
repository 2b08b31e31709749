/*
 * Tip display driven only by the colour-shift effects found among its children in Start, without a
 * camera.
 */
using UnityEngine;

public class TipViewStars : MonoBehaviour {

	public GameObject tipPanel;
	public UILabel label;
	
    ColorShiftEffectWidgets[] effects;
	
	// Use this for initialization
	void Start () {
	    effects = GetComponentsInChildren<ColorShiftEffectWidgets>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
   
    public void Open()
    {

        foreach (ColorShiftEffectWidgets effect in effects) {
            // Effects already shifting on are left alone, so showing a new tip while open just
            // swaps the text.
            if (!effect.isShiftingOn)
            {
                effect.SwitchOnOff(false);
                effect.ShiftOn();
            }
        }
    }

    public void Close() {
        foreach (ColorShiftEffectWidgets effect in effects) {
            effect.ShiftOff();
        }

    }
	

    public void ShowTip(string text) {
		label.text = text;
		Open();
    }

    /// <summary>
    /// Switches the effects off at once, where Close shifts them off.
    /// </summary>
    public void TurnOff()
    {
        foreach (ColorShiftEffectWidgets effect in effects) {
            effect.SwitchOnOff(false);
        }
    }

}
