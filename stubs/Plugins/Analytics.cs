// Stand-in for the Analytics plug-in's scene object: on Awake it becomes the instance and hands on
// the GoogleUniversalAnalytics tracker.
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public static Analytics Instance;
	public static GoogleUniversalAnalytics gua;

	void Awake()
	{
		Instance = this;
		gua = GoogleUniversalAnalytics.Instance;
	}
}
