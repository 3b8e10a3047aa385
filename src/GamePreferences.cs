using UnityEngine;

/// <summary>
/// The game's preferences; LogLabel writes a marker line to the log.
/// </summary>
public class GamePreferences
{
    private static GamePreferences instance;

    public static GamePreferences Default
    {
        get
        {
            if (instance == null)
            {
                instance = new GamePreferences();
            }
            return instance;
        }
    }

    public void LogLabel(string label)
    {
        Debug.Log("GamePreferences: " + label);
    }
}
