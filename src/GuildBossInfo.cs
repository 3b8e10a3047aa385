/// <summary>
/// Plain data record for a boss: location name, scene, quest, group and team indices, character,
/// current hit points, guild model, boss level and the IsRecieved integer, with no logic.
/// </summary>
public class GuildBossInfo
{
    public GuildBossInfo()
    {
    }
    public int Id { get; set; }
    public string LocateName { get; set; }
    public int SceneId { get; set; }
    public int QuestId { get; set; }
    public int GroupIndex { get; set; }
    public int TeamIndex { get; set; }
    public int CharacterId { get; set; }
    public int CurrentHp { get; set; }
    public int GuildModelId { get; set; }
    public int BossLevel { get; set; }
    public int IsRecieved { get; set; }
}
