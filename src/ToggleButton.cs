/*
 * Highlight toggle that swaps between an off sprite and an on sprite by setting their alpha to 0
 * or 1. Hover and state messages act when onHover is set, and clicks when onClick is set; a click
 * highlights the button for clickHighlightTime seconds. Most handlers and setters return early
 * while the component is disabled.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour {

    public UISprite offSprite;
    public UISprite onSprite;
    
    public bool highlightOn;
    public int buttonGroupIndex;

    public bool onHover;
    public bool onClick;
    public bool isOverlay = false;

    private float clickTimer = 0f;
    public float clickHighlightTime = 1f;
	
	// Use this for initialization
	void Start () {
        UpdateSprite();
	}
	
	// Update is called once per frame
	void Update () {

        if (clickTimer > 0f) {

            // With clickHighlightTime 1, the highlight clears on the first frame at least one
            // second after the click.
            clickTimer -= Time.deltaTime;

            if (clickTimer <= 0f) {
                clickTimer = 0f;
                TurnOnOff(false);
            }


        }

	}

    public void ToggleEnabled() {
		if(this.enabled == false)
		{
			return;
		}
        highlightOn = !highlightOn;
        UpdateSprite();
    }

    public void TurnOnOff(bool on) {
		if(this.enabled == false)
		{
			return;
		}
        highlightOn = on;
        UpdateSprite();
    }

	public void UpdateSprite () {

		if(this.enabled == false)
		{
			return;
		}
		
        if (highlightOn)
        {
			Color color;
			
			// An overlay keeps the off sprite visible beneath the on sprite.
			if(!isOverlay && offSprite)
			{
				color = offSprite.color; 
        		color.a = 0f; 
        		offSprite.color = color;
			}
			
			if(onSprite)
			{
        		color = onSprite.color; 
        		color.a = 1f; 
        		onSprite.color = color;
			}
        }
        else {
			Color color;
			
			if(onSprite)
			{
				color = onSprite.color; 
        		color.a = 0f; 
        		onSprite.color = color;
			}
        	
			if(offSprite)
			{
				color = offSprite.color; 
	        	color.a = 1f; 
	        	offSprite.color = color;
			}
        }


	}

    void OnHover(bool isOver)
    {
		if(this.enabled == false)
		{
			return;
		}
        if (onHover) { 
            highlightOn = isOver;
            UpdateSprite();
        }
    }

    void OnClick()
    {
		if(this.enabled == false)
		{
			return;
		}
        if (onClick) {
            TurnOnOff(true);
            clickTimer = clickHighlightTime;
        }
    }

    void OnState(int state)
    {
		if(this.enabled == false)
		{
			return;
		}
        if (onHover) {
            // State 1 turns the highlight on; any other value turns it off.
            if(state == 1)
            {
                TurnOnOff(true);
            }
            else
            {
                TurnOnOff(false);
            }
        }
    }

	void OnDisable()
	{
		// Clears highlightOn so a later UpdateSprite draws the off state.
		highlightOn = false;
		UpdateSprite();
	}
}
