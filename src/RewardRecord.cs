using System;

/// <summary>
/// Reply of /Reward?action=: the player's record of that reward action.
/// </summary>
public class RewardRecord
{
    public int Id { get; set; }
    public int PlayerId { get; set; }
    public int Action { get; set; }
    public int Count { get; set; }
    public DateTime UpdateDate { get; set; }
}
