using System.Collections.Generic;

/// <summary>
/// Reply of /Guild?action=recommend: the recommended guilds. The list starts empty rather than null.
/// </summary>
public class RecommendData
{
    List<GuildModel> guildlist = new List<GuildModel>();

    public int Id { get; set; }
    public List<GuildModel> GuildList
    {
        get { return guildlist; }
        set { guildlist = value; }
    }
}
