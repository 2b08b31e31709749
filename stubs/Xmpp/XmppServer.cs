// Stand-in for an XMPP chat server and its client library: an in-process server that delivers each
// message to the client connected under the node it is addressed to.
using System.Collections.Generic;
using UnityEngine;

public class XmppMessage
{
	public string from;		// full JID of the sender, node@host/resource
	public string to;
	public string body;
}

/// <summary>
/// Clients are kept by node (the part of a JID before '@' or '/'). A later connection under the same
/// node replaces the earlier one. Passwords are taken as given; there are no accounts to check.
/// </summary>
public static class XmppServer
{
	private static readonly Dictionary<string, XmppClient> clients = new Dictionary<string, XmppClient>();

	public static XmppClient Connect(string jid, string password)
	{
		XmppClient client = new XmppClient(jid);
		clients[NodeOf(jid)] = client;
		Debug.Log("XmppServer: " + jid + " connected");
		return client;
	}

	/// <summary>"node", "node@host" and "node@host/resource" all give "node".</summary>
	private static string NodeOf(string address)
	{
		int end = address.IndexOfAny(new char[] { '@', '/' });
		return end < 0 ? address : address.Substring(0, end);
	}

	/// <summary>Returns false when no client is connected under the node of to; the message is dropped.</summary>
	internal static bool Deliver(XmppMessage message)
	{
		XmppClient target;
		if (!clients.TryGetValue(NodeOf(message.to), out target))
		{
			Debug.Log("XmppServer: " + message.to + " is not connected, message dropped");
			return false;
		}
		target.inbox.Enqueue(message);
		return true;
	}
}

public class XmppClient
{
	private readonly string jid;
	internal readonly Queue<XmppMessage> inbox = new Queue<XmppMessage>();

	internal XmppClient(string jid)
	{
		this.jid = jid;
	}

	public bool Send(string to, string body)
	{
		return XmppServer.Deliver(new XmppMessage { from = jid, to = to, body = body });
	}

	/// <summary>Takes the next message addressed to this client, oldest first.</summary>
	public bool Receive(out XmppMessage message)
	{
		if (inbox.Count == 0)
		{
			message = null;
			return false;
		}
		message = inbox.Dequeue();
		return true;
	}
}
