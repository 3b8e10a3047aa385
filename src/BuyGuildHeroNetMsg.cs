/// <summary>
/// Mutable data holder carrying an id, a status value and a guild coin count.
/// </summary>
public class BuyGuildHeroNetMsg
{
    public BuyGuildHeroNetMsg()
    {
    }
    public int Id { get; set; }
    /// <summary>
    /// Backing field that GuildHeroStatus reads and writes unchanged.
    /// </summary>
    private BuyGuildHeroStatus guildHeroStatus;
    public BuyGuildHeroStatus GuildHeroStatus {
        get {
            return guildHeroStatus;
        }
        set {
            guildHeroStatus = value;
        }
    }
    public int GuildCoin { get; set; }
}
