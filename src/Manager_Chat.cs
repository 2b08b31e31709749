using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chat with friends over XMPP. Every message sent or received is kept in a log per friend, and a
/// received one is shown at once when MenuChat has that friend's chat open.
/// </summary>
public class Manager_Chat : MonoBehaviour
{
	public class ChatLogEntry
	{
		public string user;
		public string message;

		public ChatLogEntry(string entryUser, string entryMessage)
		{
			user = entryUser;
			message = entryMessage;
		}
	}

	public class ChatLog
	{
		public List<ChatLogEntry> entries = new List<ChatLogEntry>();
	}

	private const string chatHost = "localhost";
	private const string chatResource = "game";

	private XmppClient client;

	// Logs by the friend's xmppNode.
	private Dictionary<string, ChatLog> chatLogs = new Dictionary<string, ChatLog>();

	void Start()
	{
		// Survives scene loads, so the connection and the logs last the whole session.
		DontDestroyOnLoad(this.gameObject);
		Manager_Game.RegisterManager(Manager_Game.ManagerType.CHAT, this);
	}

	/// <summary>
	/// Connects as node@host/resource with the save's chat password. Without an account node there
	/// is nobody to connect as.
	/// </summary>
	public void Startup()
	{
		if(string.IsNullOrEmpty(FSSave.Data.account.xmppNode))
		{
			return;
		}
		client = XmppServer.Connect(FSSave.Data.account.xmppNode + "@" + chatHost + "/" + chatResource, FSSave.Data.xmppPassword);
	}

	void Update()
	{
		if(client == null)
		{
			return;
		}

		XmppMessage message;
		while(client.Receive(out message))
		{
			OnMessageRecieve(message.from, message.body);
		}
	}

	public void OnMessageSend(string to, string message)
	{
		client.Send(to, message);
		GetOrAddLog(to).entries.Add(new ChatLogEntry("You", message));
	}

	/// <summary>
	/// from is a full chat id (node@host/resource); FindByChatID finds the friend it belongs to.
	/// </summary>
	private void OnMessageRecieve(string from, string message)
	{
		FSAccount friend = FSSave.Data.FindByChatID(from);
		if(friend == null)
		{
			Debug.Log("Manager_Chat: message from unknown user " + from + " ignored");
			return;
		}

		GetOrAddLog(friend.xmppNode).entries.Add(new ChatLogEntry(friend.name, message));

		UI_Element[] chats = Manager_UI.GetUIElement(UI_Element.UI_ElementTypes.MENU_CHAT);
		if(chats != null && chats.Length > 0)
		{
			MenuChat chat = (MenuChat)chats[0];
			if(chat.isActive && friend.xmppNode.Equals(chat.playerID))
			{
				chat.OnRecieveMessage(message);
			}
		}
	}

	/// <summary>
	/// Returns null when nothing has been said with this account yet.
	/// </summary>
	public ChatLog GetChatLog(FSAccount account)
	{
		ChatLog log = null;
		chatLogs.TryGetValue(account.xmppNode, out log);
		return log;
	}

	private ChatLog GetOrAddLog(string node)
	{
		ChatLog log;
		if(!chatLogs.TryGetValue(node, out log))
		{
			log = new ChatLog();
			chatLogs.Add(node, log);
		}
		return log;
	}
}
