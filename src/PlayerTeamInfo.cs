using System.Collections.Generic;

/// <summary>
/// A player's team as /team/teammate/ stores it. TeamId 0 is a team the server has not stored yet.
/// </summary>
public class PlayerTeamInfo
{
    List<int> teamMembers = new List<int>();

    public int TeamId { get; set; }
    public int PlayerId { get; set; }
    public List<int> TeamMembers
    {
        get { return teamMembers; }
        set { teamMembers = value; }
    }
}
