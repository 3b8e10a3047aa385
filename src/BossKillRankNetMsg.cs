/// <summary>
/// Plain mutable data holder carrying an id, name, boss type, boss level and rank, with no
/// validation.
/// </summary>
public class BossKillRankNetMsg
{
    public BossKillRankNetMsg()
    {
    }
    public int Id { get; set; }
    public string Name { get; set; }
    public int BossType { get; set; }
    public int BossLevel { get; set; }
    public int Rank { get; set; }
}
