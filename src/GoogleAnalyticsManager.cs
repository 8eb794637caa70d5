/*
 * Starts plugin analytics tracking in Awake. Start then sends an app-start timing taken from
 * Time.time and marks the screen as the main one.
 */
using UnityEngine;
using SA.Pattern;

public class GoogleAnalyticsManager : MonoBehaviour {
	
	void Awake ()
	{
		//Called when Starting Tracking
		Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
	}

	void Start()
	{
		Singleton<AndroidGoogleAnalytics>.Instance.SendTiming("App Started", (long) Time.time);

		Singleton<AndroidGoogleAnalytics>.Instance.SetKey("SCREEN", "MAIN");
	}
	
}
