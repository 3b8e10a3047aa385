/// <summary>
/// Plain data holder with only a settable integer boss id.
/// </summary>
public class GuildBoss  
{
    public GuildBoss()
    {
    }

    public int GuildBossId { get; set; }
}
