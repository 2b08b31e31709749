/// <summary>
/// Link from the browser XMPP bridge to the challenge manager; Manager_Challenges sets it in Start.
/// </summary>
public static class Manager_XMPP_Strophe
{
	public static Manager_Challenges manager_Challenge;
}
