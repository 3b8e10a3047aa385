/*
 * Forwards analytics to TalkingDataPlugin. Static Init enables plugin logging and exception
 * reporting, then starts a session with the stored app id and the agent from
 * PlatformDefine.GetAgent. LogEvent sends plain or parameterised events, and OnDestroy ends the
 * session.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserDataLogger : MonoBehaviour
{
	private static string TALKINGDATA_APPID = "YOUR_TALKINGDATA_APP_ID";

	private static string TALKINGDATA_CHANNEL = "ANDROID_XIAOMI";

	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	public static void Init()
	{
		Debug.Log("UserDataLogger.Init");

		TalkingDataPlugin.SetLogEnabled (true);
		
		TalkingDataPlugin.SetExceptionReportEnabled(true);

		TalkingDataPlugin.SessionStarted(TALKINGDATA_APPID, PlatformDefine.GetAgent ());
	}

	public static void LogEvent(string eventName)
	{
		TalkingDataPlugin.TrackEvent (eventName);
	}

	public static void LogEvent(string eventName, Dictionary<string, string> param)
	{
		// Copies into an object-valued map for TrackEventWithParameters; a null param throws at
		// the foreach.
		Dictionary<string, object>  paramDict = new Dictionary<string, object>();
		foreach (KeyValuePair<string, string> pair in param)
		{
			paramDict.Add (pair.Key, pair.Value);
		}

		TalkingDataPlugin.TrackEventWithParameters (eventName, string.Empty,paramDict);
	}

	void OnDestroy()
	{
		TalkingDataPlugin.SessionStoped ();
	}
}
