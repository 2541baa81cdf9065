// Stand-in for the GoogleUniversalAnalytics plug-in: takes each hit it is given and sends nothing.
public class GoogleUniversalAnalytics
{
	public static readonly GoogleUniversalAnalytics Instance = new GoogleUniversalAnalytics();

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
	}

	public void sendAppScreenHit(string screenName)
	{
	}
}
