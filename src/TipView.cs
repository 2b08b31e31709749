/*
 * Tip popup that shows text with colour-shift effects on its child widgets and turns its camera on
 * while shown.
 */
using UnityEngine;

public class TipView : UI_Element {

    public GameObject tipPanel;
    public UILabel label;

	ColorShiftEffectWidgets[] effects;
	
    public override UI_ElementTypes UI_ElementType { get { return UI_ElementTypes.TIP_VIEW; } }

	// Use this for initialization
	void Start () {
		cam.enabled = false;
		effects = gameObject.GetComponentsInChildren<ColorShiftEffectWidgets>();
	}
	
	// Update is called once per frame
	void Update () {
		// Only the first effect is checked: once it has stopped changing and is not shifting on,
		// the camera is switched off.
		if(effects.Length > 0)
		{
			if(!effects[0].isChanging && effects[0].isShiftingOn == false)
			{
				cam.enabled = false;
			}
		}
	}

    public override void DisplayUIElement(bool active, UI_Element m)
	{
        if (active) {
            Open(m);
        } else {
			Close();
        }
	}

    void Open(UI_Element m)
    {
		cam.enabled = true;
		
		foreach(ColorShiftEffectWidgets effect in effects)
		{
			// Each effect is switched off before shifting on, so every open restarts the fade-in.
			effect.SwitchOnOff(false);
			effect.ShiftOn();
		}

	}

	void Close()
	{
		foreach(ColorShiftEffectWidgets effect in effects)
		{
			effect.ShiftOff();
		}
	}

    public void ShowTip(string text) {
        label.text = text;
        Open(null);
    }
}
