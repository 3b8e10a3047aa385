/*
 * Stores the player's guild membership and guild task data; a guild id of 0 means no guild, which
 * BeInGuild checks.
 */
using System;
public partial class Player
{
    int guildid;

    public int GuildId
    {
        get
        {
            return guildid;
        }
        set
        {
            guildid = value;
        }
    }

    public bool BeInGuild()
    {
        return (guildid != 0);
    }

    /// <summary>
    /// Both times default to the local clock at construction, not to UtcNow as LastRecoverTime
    /// does.
    /// </summary>
    private System.DateTime guildQuitTime = DateTime.Now;

    public System.DateTime GuildQuitTime
    {
        get { return guildQuitTime; }
        set { guildQuitTime = value; }
    }

    private System.DateTime loginTime = DateTime.Now;

    public System.DateTime LoginTime
    {
        get { return loginTime; }
        set { loginTime = value; }
    }

    private string guildTaskDateIndex = string.Empty;

    public string GuildTaskDateIndex
    {
        get { return guildTaskDateIndex; }
        set { guildTaskDateIndex = value; }
    }

    /// <summary>
    /// The guild tasks last loaded by LoadGuildTaskNetMsg.
    /// </summary>
    public System.Collections.Generic.List<GuildTask> guildTask = new System.Collections.Generic.List<GuildTask>();
}
