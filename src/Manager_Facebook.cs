using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Sign-in and social calls through the Facebook plug-in. Logging in fills the save's account and
/// friends; invites, challenge notifications and feed posts go out as that player.
/// </summary>
public class Manager_Facebook : MonoBehaviour
{
	public enum Manager_Facebook_States
	{
		MAINMENU
	}

	public static Manager_Facebook instance;

	public static Manager_Facebook_States currentState = Manager_Facebook_States.MAINMENU;

	/// <summary>
	/// True while the player is signed in. The plug-in keeps its session across scenes, so a copy
	/// made in a later scene starts from it.
	/// </summary>
	public bool isFacebookInit = false;

	void Awake()
	{
		instance = this;
		isFacebookInit = Facebook_EasyFB.isLoggedIn;
	}

	void Start()
	{
		// Only the game scene has a Manager_Game to register with; the main menu's copy is found
		// through instance or FindObjectOfType.
		if(FindObjectOfType(typeof(Manager_Game)) != null)
		{
			Manager_Game.RegisterManager(Manager_Game.ManagerType.FACEBOOK, this);
		}
		// Already signed in when the main menu opens: the menu pulls the player again, as after a
		// login, which enables START.
		else if(isFacebookInit && MainMenu.instance != null)
		{
			MainMenu.instance.OnMOTD();
		}
	}

	public void LoginFacebook(Recieves_Callback caller)
	{
		Facebook_EasyFB.login();
		isFacebookInit = Facebook_EasyFB.isLoggedIn;
		caller.SendMessage("OnFacebookLogin", SendMessageOptions.DontRequireReceiver);
		StartCoroutine(MainMenu_PullPlayerDataFromServer());
	}

	public void LogoutFacebook()
	{
		Facebook_EasyFB.logout();
		isFacebookInit = false;
		MainMenu.instance.OnFacebookLogout();
	}

	/// <summary>
	/// Fills FSSave.Data.account and its friends from the player's profile, saves, and hands the
	/// player to the main menu. The plug-in answers each request before userGraphRequest returns.
	/// </summary>
	public IEnumerator MainMenu_PullPlayerDataFromServer()
	{
		Facebook_EasyFB.onGraphRequest += OnPlayerData;
		Facebook_EasyFB.userGraphRequest("/me", string.Empty);
		Facebook_EasyFB.onGraphRequest += OnFriendsData;
		Facebook_EasyFB.userGraphRequest("/me", "/friends");

		// Without a profile there is no player to hand over.
		if(string.IsNullOrEmpty(FSSave.Data.account.facebookId))
		{
			yield break;
		}

		FSSave.Save();

		MainMenu.instance.SetPlayerName(FSSave.Data.account.name);
		MainMenu.instance.SetPlayerPicture(FSSave.Data.account.pictureUrl);
		MainMenu.instance.OnDownloadComplete();
	}

	void OnPlayerData(bool success, JsonData response)
	{
		Facebook_EasyFB.onGraphRequest -= OnPlayerData;
		if(success)
		{
			FillAccount(FSSave.Data.account, response);
		}
	}

	void OnFriendsData(bool success, JsonData response)
	{
		Facebook_EasyFB.onGraphRequest -= OnFriendsData;
		if(success)
		{
			JsonData data = response["data"];
			FSAccount[] friends = new FSAccount[data.Count];
			for(int i = 0; i < data.Count; i++)
			{
				friends[i] = new FSAccount();
				FillAccount(friends[i], data[i]);
			}
			FSSave.Data.account.friends = friends;
		}
	}

	/// <summary>
	/// The profile id is also the chat and challenge id (xmppNode). The picture address carries the
	/// id as its fourth '/' part, which Manager_Game reads back when facebookId is missing.
	/// </summary>
	private void FillAccount(FSAccount account, JsonData profile)
	{
		account.facebookId = (string)profile["id"];
		account.name = (string)profile["name"];
		account.firstName = (string)profile["first_name"];
		account.xmppNode = account.facebookId;
		account.pictureUrl = Facebook_EasyFB.getProfilePictureURL("/" + account.facebookId, "square");
	}

	public void DeleteAppRequests()
	{
		Facebook_EasyFB.deleteAppRequests();
	}

	public void SendAppInvite()
	{
		Facebook_EasyFB.sendAppInvite("Come build your own basketball empire with me!");
	}

	public void SendChallenge_Notification(string account, string game, int score)
	{
		Facebook_EasyFB.sendNotification(account, FSSave.Data.account.name + " has challenged you to beat a score of " + score + " in " + game.Replace('_', ' ') + "!");
	}

	public void SendChallenge_NotificationCompletion(string account, string game, int score, bool win)
	{
		if(win)
		{
			Facebook_EasyFB.sendNotification(account, FSSave.Data.account.name + " has met your challenge in " + game.Replace('_', ' ') + " with a score of " + score + "!");
		}
		else
		{
			Facebook_EasyFB.sendNotification(account, FSSave.Data.account.name + " has failed your challenge in " + game.Replace('_', ' ') + " with a score of " + score + ".");
		}
	}

	/// <summary>
	/// Posts to the player's own feed through the plug-in's feed dialog.
	/// </summary>
	public void FacebookFeedPost_Self_DialogBox(string message, string link, string picture, string caption)
	{
		Facebook_EasyFB.postToFeed(message, link, picture, caption);
	}
}
