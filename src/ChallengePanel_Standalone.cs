using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengePanel_Standalone : MonoBehaviour {

    public GameObject button_Accept;
    public GameObject button_Blocked;

    public UITexture friendPicture;
    public UILabel friendName;
    public UILabel scoreLabel;
	public UILabel gameNameLabel;


    private FSAccount friendAccount;
	public FSAccount FriendAccount{
		get{
			return friendAccount;
		}
		set{
			friendAccount = value;
		}
	}
    
    private MenuChallenge_Standalone parentMenu;
    private Challenge receivedChallenge;

	private bool correctChallenge = true;

    public void SetupPanel(Challenge c, MenuChallenge_Standalone p){
        if( c == null ){
            Debug.Log(">>>>>>>>>>>>> Challenge for the panel is null");
            return;
        }

        if( p == null ){
            Debug.Log(">>>>>>>>>>>>> Menu for the panel is null");
            return;
        }

        if( c.challenge_Name == null ){
            Debug.Log(">>>>>>>>>>>>> Challenge name is null");
            return;
        }

        // The name must match the open menu's game exactly. This is worked out before the checks
        // below, so a panel that returns early still has its match state set.
        correctChallenge = c.challenge_Name.Equals(p.challengeGame.ToString());
        
        this.gameObject.transform.localScale = new Vector3( 1f , 1f , 1f );

        
        
        if( c.challenger_ID == null ){
            Debug.Log(">>>>>>>>>>>>> Challenger ID is null");
            return;
        }

        if(FSSave.Data == null){
            Debug.Log(">>>>>>>>>>>>> Save Data is null");
            return;
        }

        friendAccount = FSSave.Data.FindByChatID(c.challenger_ID);

        if(friendAccount == null){
            Debug.Log(">>>>>>>>>>>>> Friend Account is null");
            Debug.Log(">>>>>>>>>>>>> Challenger ID for null account is " + c.challenger_ID);
            return;
        }

        // Renames the panel object after the friend.
        this.name = friendAccount.name;
    
        friendName.text = friendAccount.name; 

        parentMenu = p;
        receivedChallenge = c;
        
        scoreLabel.text = c.score_target.ToString();

		// Check to see if this is a valid challenge for the active challenge menu.
		// If not then block it's access.
		if (correctChallenge) {
			gameNameLabel.color = Color.green;
		}
		else {
			gameNameLabel.color = Color.red;
		}

		// Only one of the two buttons is ever shown. A mismatched challenge shows the blocked one.
		button_Blocked.SetActiveRecursively( !(correctChallenge) );
		button_Accept.SetActiveRecursively( correctChallenge );

		gameNameLabel.text = c.challenge_Name.Replace("_", " ");

		StartCoroutine( LoadImage( friendAccount.pictureUrl, friendPicture ) );
    }


    public void AcceptChallengePressed(){
		// This check repeats the button swap, so a press on a hidden or mismatched panel does
		// nothing. parentMenu is only set once setup gets past every null check, so a panel whose
		// setup stopped early does nothing either.
		if(correctChallenge && parentMenu != null)
        	parentMenu.AcceptChallengePressed( receivedChallenge );
    }

	public IEnumerator LoadImage(string url, UITexture targetTexture){

		// The scale is read before the download so the width can be redone from the base size once
		// the image arrives.
		float iconWidth = targetTexture.transform.localScale.x;
		float iconHeight = targetTexture.transform.localScale.y;

		WWW wwwImage = new WWW(url);
		yield return wwwImage;

		// A copy of the material, so setting this texture does not change other widgets that share
		// the material.
		targetTexture.material = new Material( targetTexture.material );
		targetTexture.material.mainTexture = wwwImage.texture;
		
		// The height is kept and the width follows it by the image's aspect. For example, a 200x100
		// image on a 1x1 icon gives a scale of 2 by 1.
		float aspect = (float)targetTexture.material.mainTexture.width / targetTexture.material.mainTexture.height;
		targetTexture.transform.localScale = new Vector3( iconHeight * aspect , iconHeight , 1 );
		
	}

}
