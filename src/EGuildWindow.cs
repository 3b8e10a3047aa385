public enum EGuildWindow :int 
{
    Main = 0,
    NotOpen = 1,
    Apply = 2,
    Create = 3,
    Rank = 4,
    Manage = 5,
    CreateOrApply = 6,
    Member = 7,
    Reward = 8,
    Boss = 9,
    Flag = 10,
    DefenseBossRank = 11,
    AttackBossRank = 12,
    GuildHero = 13, //公会英雄
    DefenseDonateRank = 14, //保卫BOSS 单次捐献排行榜
    AttackDonateRank = 15, //讨伐BOSS 单次捐献排行榜
    DefenseTotalDonateRank = 16, //保卫BOSS 总捐献排行榜
    AttackTotalDonateRank = 17, //讨伐BOSS 总捐献排行榜
    DefenseKillRecord = 18, //保卫BOSS击杀记录
    AttackKillRecord = 19, //讨伐BOSS击杀记录
    /// <summary>
    /// Count is one past the last window: 20 members, numbered 0 through 19.
    /// </summary>
    Count = 20
}
