/*
 * Loads the English table on the first Get and answers every later lookup from it; a key that is
 * not found returns the key itself.
 */
using System.Collections.Generic;
using UnityEngine;

// UI strings by key from Resources/localization_<language>.txt (one "KEY=text" a line); an unknown key gives the key.
public class LocalizationX
{
    public static LocalizationX instance = new LocalizationX();

    private Dictionary<string, string> strings;

    public string Get(string key)
    {
        if (strings == null)
        {
            Load(Constants.LanguageLocKey[(int)Constants.Languages.English]);
        }
        string text;
        if (strings.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    private void Load(string language)
    {
        // The dictionary is created before the asset check, so a missing file leaves it empty
        // rather than null, and Get does not try to load again.
        strings = new Dictionary<string, string>();
        TextAsset asset = Resources.Load("localization_" + language) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("LocalizationX: no string table for " + language);
            return;
        }
        foreach (string line in asset.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            // Skips lines that have no '=' or that start with it; if a key appears again, the
            // later line overwrites the earlier one.
            if (eq <= 0)
            {
                continue;
            }
            strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
        }
    }
}
