/*
 * Tooltip element whose camera, panel and info label are hidden in Start and are shown or hidden
 * together by DisplayUIElement.
 */
using UnityEngine;

public class Tooltip : UI_Element {

    public UISprite panel;
    public UILabel info;
    
    public override UI_ElementTypes UI_ElementType { get { return UI_ElementTypes.TOOL_TIP; } }

	// Use this for initialization
	void Start () {
		cam.enabled = false;
		panel.enabled = false;
		info.enabled = false;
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
		panel.enabled = true;
		info.enabled = true;
	}

	void Close()
	{
		cam.enabled = false;
		panel.enabled = false;
		info.enabled = false;
	}
}
