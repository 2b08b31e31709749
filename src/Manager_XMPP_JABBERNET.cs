/// <summary>
/// Link from the .NET XMPP client to the challenge manager; Manager_Challenges sets it in Start.
/// </summary>
public static class Manager_XMPP_JABBERNET
{
	public static Manager_Challenges manager_Challenge;
}
