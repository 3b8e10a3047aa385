using System;
using System.Collections.Generic;
using UnityEngine;

// Platform settings: the server address (env GAME_SERVER_URL, else server_url in Resources/platform.txt),
// the channel id, the server name shown on Splash and the store review link.
public static class PlatformDefine
{
    private static Dictionary<string, string> settings;

    // No trailing slash: callers append "/path".
    public static string GetServerUrl()
    {
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(url))
        {
            url = GetSetting("server_url");
        }
        return url.TrimEnd('/');
    }

    public static string GetAgent()
    {
        return Constants.CHANNEL_ANDROID_360;
    }

    public static string GetServerName()
    {
        return GetSetting("server_name");
    }

    public static string GetCommentUrl()
    {
        return GetSetting("comment_url");
    }

    private static string GetSetting(string key)
    {
        if (settings == null)
        {
            settings = new Dictionary<string, string>();
            TextAsset asset = Resources.Load("platform") as TextAsset;
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }
        string value;
        settings.TryGetValue(key, out value);
        return value ?? string.Empty;
    }
}
