/*
 * A MonoBehaviour with analytics-style entry points: an instance Init that runs InitImpl, and
 * static methods to set a user id with optional Gender, set user info from a string map, and log
 * named events with optional string parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class UmengAgent : MonoBehaviour {
	
	private const string KEY_UMENG_ANDROID = "YOUR_UMENG_ANDROID_APP_KEY";
	private const string KEY_UMENG_IOS = "YOUR_UMENG_IOS_APP_KEY";

	private static string platform = "unknown";

	void InitImpl(){}

	void Pause(){}

	void OnApplicationPause(bool pauseStatus){}

	public void Init()
	{
		InitImpl();
	}
	
	void Destroy()
	{
		
	}
	
	public static void SetUserId(string uid, Gender gender){
	}
	
	public static void SetUserId(string uid){
	}
	
	public static void SetUserInfo(Dictionary<string, string> param){
	}

	public static void LogEvent(string eventName) {
	}

	public static void LogEvent(string eventName, Dictionary<string, string> param) {
	}
}
