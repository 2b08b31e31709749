// Stand-in for the Facebook plug-in (Facebook_EasyFB): sign-in and social calls, answered at once for
// one local player whose id, name and friends are settings; invites and notifications are logged and
// recorded, posts logged.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public static class Facebook_EasyFB
{
	public delegate void GraphRequestHandler(bool success, JsonData response);

	public class Friend
	{
		public string id;
		public string name;

		public Friend(string id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}

	/// <summary>Fired with the answer of each userGraphRequest, before that call returns.</summary>
	public static event GraphRequestHandler onGraphRequest;

	// Settings: the local player and the friend list ("/me/friends").
	public static string PlayerId { get; set; } = "100001";
	public static string PlayerName { get; set; } = "Local Player";
	public static readonly List<Friend> Friends = new List<Friend>();

	// What the game asked for.
	public static bool isLoggedIn { get; private set; }
	public static readonly List<string> Invites = new List<string>();
	public static readonly List<string> Notifications = new List<string>();

	public static void login()
	{
		isLoggedIn = true;
		Debug.Log("Facebook_EasyFB: logged in as " + PlayerName + " (" + PlayerId + ")");
	}

	public static void logout()
	{
		isLoggedIn = false;
		Debug.Log("Facebook_EasyFB: logged out");
	}

	/// <summary>
	/// A Graph GET of user + edge: "/me" (or "/{id}") answers {id, name, first_name}, and the edge
	/// "/friends" answers {data: [{id, name, first_name}, ...]}. Anything else, or any request while
	/// logged out, answers false with {error: {message}}.
	/// </summary>
	public static void userGraphRequest(string user, string edge)
	{
		string id = user.TrimStart('/');
		if (id == "me")
			id = PlayerId;

		bool success = false;
		JsonData response;
		if (!isLoggedIn)
		{
			response = Error("not logged in");
		}
		else if (string.IsNullOrEmpty(edge) && id == PlayerId)
		{
			success = true;
			response = UserData(PlayerId, PlayerName);
		}
		else if (string.IsNullOrEmpty(edge) && FindFriend(id) != null)
		{
			success = true;
			response = UserData(id, FindFriend(id).name);
		}
		else if (edge == "/friends" && id == PlayerId)
		{
			success = true;
			JsonData list = new JsonData();
			list.SetJsonType(JsonType.Array);
			foreach (Friend f in Friends)
				list.Add(UserData(f.id, f.name));
			response = new JsonData();
			response["data"] = list;
		}
		else
		{
			response = Error("unknown request " + user + edge);
		}

		Debug.Log("Facebook_EasyFB: graph request " + user + edge + " -> " + response.ToJson());
		if (onGraphRequest != null)
			onGraphRequest(success, response);
	}

	/// <summary>The picture address of "/{id}": http://127.0.0.1/{id}/picture?type={size} (this machine).</summary>
	public static string getProfilePictureURL(string user, string size)
	{
		string id = user.TrimStart('/');
		if (id == "me")
			id = PlayerId;
		return "http://127.0.0.1/" + id + "/picture?type=" + size;
	}

	public static void sendAppInvite(string message)
	{
		Invites.Add(message);
		Debug.Log("Facebook_EasyFB: app invite - " + message);
	}

	public static void deleteAppRequests()
	{
		Debug.Log("Facebook_EasyFB: app requests deleted");
	}

	public static void sendNotification(string user, string message)
	{
		Notifications.Add(user + ": " + message);
		Debug.Log("Facebook_EasyFB: notification to " + user + " - " + message);
	}

	public static void postToFeed(string message, string link, string picture, string caption)
	{
		Debug.Log("Facebook_EasyFB: feed post - " + message);
	}

	private static Friend FindFriend(string id)
	{
		foreach (Friend f in Friends)
			if (f.id == id)
				return f;
		return null;
	}

	private static JsonData UserData(string id, string name)
	{
		JsonData d = new JsonData();
		d["id"] = id;
		d["name"] = name;
		d["first_name"] = name.Split(' ')[0];
		return d;
	}

	private static JsonData Error(string message)
	{
		JsonData e = new JsonData();
		e["message"] = message;
		JsonData d = new JsonData();
		d["error"] = e;
		return d;
	}
}
