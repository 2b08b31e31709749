/*
 * Header strip showing the account name, portrait and three counters from FSSave.GetCoachValues:
 * fans at index 0, coins at 1, cash at 2. Opening it activates the object, loads the portrait from
 * the account picture URL, and refreshes the counters unless the first mission-complete element is
 * active. A counter is written directly the first time; after that it tweens over two seconds,
 * tinted green for a rise or red for a fall until the tween reaches the new value.
 */
using UnityEngine;
using System.Collections;

public class StatStrip : UI_Element {

	public	GameObject[]	values;
	public	UITexture		playerPortrait;
	public	UILabel			playerName;
	
	/// <summary>
	/// -1 means never displayed, so the first refresh sets the text without a tween.
	/// </summary>
	int internalFans = -1;
	int internalCoins = -1;
	int internalCash = -1;
	

    public override UI_ElementTypes UI_ElementType { get { return UI_ElementTypes.STAT_STRIP; } }
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void DisplayUIElement(bool active)
    {
        if (active)
        {
            Open(null);
        }
        else
        {
            DisableAll();
            gameObject.SetActiveRecursively(false);
        }
    }

    public override void DisplayUIElement(bool active, UI_Element m)
    {
        if (active)
        {
            Open(m);
        }
        else
        {
            DisableAll();
            gameObject.SetActiveRecursively(false);
        }
    }

    void Open(UI_Element m)
    {
        EnableAll();
        
		if(playerName)
		{
			playerName.text = FSSave.Data.account.name;
		}

		if(playerPortrait)
		{
			StartCoroutine(LoadImage(FSSave.Data.account.pictureUrl, playerPortrait));
		}
		
		// While that element is active, Open leaves the counters as they are.
		if(!((MissionComplete)(Manager_UI.GetUIElement(UI_ElementTypes.MISSION_COMPLETE))[0]).gameObject.active)
		{
			RefreshValues();
		}
    }

    void DisableAll()
    {

    }

    void EnableAll()
    {
        gameObject.SetActiveRecursively(true);
    }


	void SyncMobileCurrency()
	{
		bool transferReady = false;
		
		if(transferReady)
		{
			RefreshValues();
		}
	}


	public void RefreshValues()
	{
		Debug.Log("Refreshing Values!");

		int[] newValues = FSSave.GetCoachValues();

		// Unchanged counters are skipped, so repeated refreshes start no new tween.
		if(internalFans != newValues[0])
		{
			if(internalFans == -1)
				values[0].GetComponent<UILabel>().text = newValues[0].ToString();
			else
			{
				iTween.ValueTo(gameObject, iTween.Hash("time", 2.0f,
			     "from", internalFans,
			     "to", newValues[0],
			     "onupdate", "UpdateFansOverTime",
			     "onupdatetarget", gameObject));
				
				if(internalFans < newValues[0])
					values[0].GetComponent<UILabel>().color = Color.green;
				else
					values[0].GetComponent<UILabel>().color = Color.red;
			}
			// Stored at once as the target that the tween callback compares against to restore
			// white.
			internalFans = newValues[0];
		}


		
		if(internalCoins != newValues[1])
		{
			if(internalCoins == -1)
				values[1].GetComponent<UILabel>().text = newValues[1].ToString();
			else
			{
				iTween.ValueTo(gameObject, iTween.Hash("time", 2.0f,
			     "from", internalCoins,
			     "to", newValues[1],
			     "onupdate", "UpdateCoinsOverTime",
			     "onupdatetarget", gameObject));
				
				if(internalCoins < newValues[1])
					values[1].GetComponent<UILabel>().color = Color.green;
				else
					values[1].GetComponent<UILabel>().color = Color.red;
			}
			internalCoins = newValues[1];
		}

		
		if(internalCash != newValues[2])
		{
			if(internalCash == -1)
				values[2].GetComponent<UILabel>().text = newValues[2].ToString();
			else
			{
				iTween.ValueTo(gameObject, iTween.Hash("time", 2.0f,
			     "from", internalCash,
			     "to", newValues[2],
			     "onupdate", "UpdateCashOverTime",
			     "onupdatetarget", gameObject));
				
				if(internalCash < newValues[2])
					values[2].GetComponent<UILabel>().color = Color.green;
				else
					values[2].GetComponent<UILabel>().color = Color.red;
			}
			internalCash = newValues[2];
		}

	}
	
	void UpdateFansOverTime(float newValue)
	{
		values[0].GetComponent<UILabel>().text = ((int)newValue).ToString();
		// The tween value is truncated to an int; the colour returns to white when it equals the
		// stored target.
		if(internalFans == (int)newValue)
			values[0].GetComponent<UILabel>().color = Color.white;
	}
	
	void UpdateCoinsOverTime(float newValue)
	{
		values[1].GetComponent<UILabel>().text = ((int)newValue).ToString();
		if(internalCoins == (int)newValue)
			values[1].GetComponent<UILabel>().color = Color.white;
	}
	
	void UpdateCashOverTime(float newValue)
	{
		values[2].GetComponent<UILabel>().text = ((int)newValue).ToString();
		if(internalCash == (int)newValue)
			values[2].GetComponent<UILabel>().color = Color.white;
	}

	
	public IEnumerator LoadImage(string url, UITexture targetTexture)
    {
		float iconWidth =  50f;
		float iconHeight =  50f;
 
        WWW wwwImage = new WWW(url);
        yield return wwwImage;

		// The material is copied first so the new texture applies to this widget and not to others
		// sharing the material.
		targetTexture.material = new Material(targetTexture.material);
        targetTexture.material.mainTexture = wwwImage.texture;

		float aspect = (float)targetTexture.material.mainTexture.width / targetTexture.material.mainTexture.height;

		// Height is fixed at 50 and width follows the image's aspect ratio, so a 200x100 image
		// becomes 100x50.
		targetTexture.transform.localScale = new Vector3(iconWidth * aspect, iconHeight, 1.0f);
    }
}
