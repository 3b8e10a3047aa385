/// <summary>
/// Reply of the /GuildBoss requests: how many boss rewards the member has taken.
/// </summary>
public class GuildBossRewardCount
{
    public int Id { get; set; }
    public int GuildId { get; set; }
    public int PlayerId { get; set; }
    public int RewardCount { get; set; }
}
