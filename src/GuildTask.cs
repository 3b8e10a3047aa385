using System;

/// <summary>
/// A guild member's task record as /GetTaskNet returns it; kept in Player.guildTask.
/// </summary>
public class GuildTask
{
    public int Id { get; set; }
    public int PlayerId { get; set; }
    public int GuildId { get; set; }
    public int TaskId { get; set; }
    public int Progress { get; set; }
    public TaskStatus Status { get; set; }
    public DateTime UpdateDate { get; set; }
}
