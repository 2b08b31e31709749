/*
 * Sets up one entry in a friends list, either as an add button or as a friend with a name, picture
 * and challenge buttons. The first Setup reads the friend at the given index from the saved
 * account and points any untargeted click senders at the callback. It chooses between the send and
 * blocked challenge buttons by whether challenges to that friend exist, then downloads the picture
 * in a coroutine. The second Setup takes a message value and an ID directly and, for a friend,
 * requests a Facebook profile picture.
 */
using UnityEngine;
using System.Collections;

public class FriendButton : MonoBehaviour 
{

	public GameObject button_SendChallenge;
	public GameObject button_BlockChallenge;
	
	public UIAtlas atlas;
	public UISprite profilePic;
	
	private WWW wwwImage;
	private int panicCounter;
	
	private UIAtlas instance;
	public FSAccount account;
	public string friendID;
	public UITexture friendPicture;
	public UILabel friendName;
	public int index;
	
	public float iconWidth = 64;
	public	 float iconHeight = 64;
	
	private bool imageLoaded = true;
	
	
	public bool displayAddButton = true;
	
	// Use this for initialization
	void Start () 
	{
	}

	
	public void OnEnable()
	{
		// For an add button, the name and picture are hidden again each time the object is
		// enabled.
		if( displayAddButton )
		{
			friendName.gameObject.active = false;
			friendPicture.gameObject.active = false;
		}
	}
	
	public void Setup(  Transform moveTarget, Transform bounds, GameObject callback, int id, bool addButton)
	{
		index = id;
		// A negative index means there is no friend record. The friend branch below indexes the
		// list directly, so only add buttons can take a negative index.
		if( index >= 0 )
		{
			account = FSSave.Data.account.friends[index];
			friendID = FSSave.Data.account.friends[index].xmppNode;
		}

		UISend[] senders = this.gameObject.GetComponentsInChildren<UISend>();
		
		displayAddButton = addButton;
		
		if( senders != null )
		{
			for( int i = 0; i < senders.Length; i++ )	
			{
				// Senders that already have a target keep it; only those without one get the
				// callback.
				if( senders[i].target == null )
					senders[i].target = callback;
			}
		}
		
		UISendIntMessageOnClick[] intSenders = this.gameObject.GetComponentsInChildren<UISendIntMessageOnClick>();
		
		if( intSenders != null )
		{
			for( int i = 0; i < intSenders.Length; i++ )	
			{
				if( intSenders[i].target == null )
					intSenders[i].target = callback;
				
				// Unlike the target, the value is written on every int sender, so each click
				// reports this entry's index.
				intSenders[i].valueToSend = index;
			}
		}
			
		if( addButton )
		{
			friendName.gameObject.active = false;
			friendPicture.gameObject.active = false;
		}
		else
		{
			friendName.gameObject.active = true;
			friendName.text = FSSave.Data.account.friends[index].firstName.ToUpper();
			friendPicture.gameObject.active = true;
			Debug.Log("Manager_Challenge Instance: " + Manager_Challenges.instance.GetInstanceID());
			// Any challenge found for this friend's xmpp node swaps the send button for the
			// blocked one.
			System.Collections.Generic.List<Challenge> challenges = Manager_Challenges.FindChallengesByReipient(FSSave.Data.account.friends[index].xmppNode);
			
			Debug.Log(challenges == null);
			if(challenges != null && challenges.Count > 0)
			{
				Debug.Log("SENT A CHALLENGE ALREADY");
				button_SendChallenge.SetActiveRecursively(false);
				button_BlockChallenge.SetActiveRecursively(true);
			}
			else
			{
				Debug.Log("All Clear");
				button_SendChallenge.SetActiveRecursively(true);
				button_BlockChallenge.SetActiveRecursively(false);
			}
				
			// The URL is changed to https in the saved friend data itself, not just locally, so
			// later reads also see https.
			FSSave.Data.account.friends[index].pictureUrl = FSSave.Data.account.friends[index].pictureUrl.Replace("http:","https:");
			
			StartCoroutine( LoadImage( FSSave.Data.account.friends[index].pictureUrl, friendPicture ) );
			Debug.Log(">>>>>>>>>> Picture URL for friend at index " + index + " is " + FSSave.Data.account.friends[index].pictureUrl);		
		}
		
		
		if( index >= 0 )
			this.gameObject.name = FSSave.Data.account.friends[index].name;
	}
	
	public IEnumerator LoadImage( string url, UITexture targetTexture )
	{
		WWW wwwImage = new WWW(url);
		yield return wwwImage;

	
		targetTexture.material = new Material(targetTexture.material);
		targetTexture.material.mainTexture = wwwImage.texture;
		// Width follows the height by the image aspect. For example, a 128×64 image with 64-unit icons
		// gives 128 by 64.
		float aspect = (float)targetTexture.material.mainTexture.width / targetTexture.material.mainTexture.height;
		targetTexture.transform.localScale = new Vector3( iconHeight * aspect, iconHeight, 1);
	}

	
	public void Setup(  Transform moveTarget, Transform bounds, GameObject callback, int msgValue, bool addButton, Texture picTex, string buttonText,
		string id)
	{
		UISendMessageOnClick[] senders = this.gameObject.GetComponentsInChildren<UISendMessageOnClick>();
		
		if( senders != null )
		{
			for( int i = 0; i < senders.Length; i++ )	
			{
				if( senders[i].target == null )
					senders[i].target = callback;
			}
		}
		
		UISendIntMessageOnClick[] intSenders = this.gameObject.GetComponentsInChildren<UISendIntMessageOnClick>();
		
		if( intSenders != null )
		{
			for( int i = 0; i < intSenders.Length; i++ )	
			{
				// Here both the target and the value are set only on senders without a target,
				// unlike in the first Setup.
				if( intSenders[i].target == null )
				{
					intSenders[i].target = callback;
					intSenders[i].valueToSend = msgValue;
				}
			}
		}
		friendID = id;
		this.index = msgValue;
		
		
		if( !addButton )
		{
			// The ID is prefixed with "/" and the small picture size is requested.
			string url = Facebook_EasyFB.getProfilePictureURL("/"+this.friendID, "small");
			LoadImageNow(url);
		}
	}
	
	public UIAtlas GetAtlas()
	{
		return instance;
	}

	private void LoadImageNow(string url)
	{
		wwwImage = new WWW(url);
		panicCounter = 0;
		imageLoaded = false;
	}

	
	public void EnableChatChallenge( bool enabled )
	{
		// Enabling the chat challenge disables this entry's collider, and disabling it re-enables
		// the collider.
		GetComponent<Collider>().enabled = !enabled;
	}
	
	
	
	
	private void OnState( int state )
	{	
	}
	
	public void SetAsAddButton()
	{
		friendName.gameObject.active = false;
		friendPicture.gameObject.active = false;
	}
}
