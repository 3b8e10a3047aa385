using System.Collections.Generic;

/// <summary>
/// Reply of /Guild?action=rank: the ranked guilds. The list starts empty rather than null.
/// </summary>
public class RankData
{
    List<GuildModel> guildlist = new List<GuildModel>();

    public int Id { get; set; }
    public List<GuildModel> GuildList
    {
        get { return guildlist; }
        set { guildlist = value; }
    }
}
