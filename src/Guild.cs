/// <summary>
/// A guild record as the server sends it back; for a guild hero purchase the client fills PlayerId,
/// GuildId and GuildType.
/// </summary>
public class Guild : NetSystem.NetRecord
{
    public int PlayerId { get; set; }
    public int GuildId { get; set; }
    public int GuildType { get; set; }
}
