// Stand-in for the GoogleUniversalAnalytics plug-in: queues each hit it is given and sends nothing.
using System.Collections.Generic;

public class GoogleUniversalAnalytics
{
	public static readonly GoogleUniversalAnalytics Instance = new GoogleUniversalAnalytics();

	public readonly List<string> hits = new List<string>();

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		hits.Add("event " + eventCategory + "/" + eventAction + (eventLabel != null ? "/" + eventLabel : string.Empty) + (eventValue >= 0 ? " " + eventValue : string.Empty));
	}

	public void sendAppScreenHit(string screenName)
	{
		hits.Add("screen " + screenName);
	}
}
