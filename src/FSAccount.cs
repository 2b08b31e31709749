/// <summary>
/// A player's social account as saved: names, picture, chat node and friends.
/// </summary>
public class FSAccount {
	public string facebookId;
	public string name;
	public string firstName;
	public string pictureUrl;
	public string xmppNode;
	public FSAccount[] friends = new FSAccount[0];
}
