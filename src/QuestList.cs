using System.Collections.Generic;

/// <summary>
/// Reply of /Quest?playerid=: the quests the player has completed. The list starts empty.
/// </summary>
public class QuestList
{
    List<QuestProgress> completedQuests = new List<QuestProgress>();

    public int PlayerId { get; set; }
    public List<QuestProgress> CompletedQuests
    {
        get { return completedQuests; }
        set { completedQuests = value; }
    }
}
