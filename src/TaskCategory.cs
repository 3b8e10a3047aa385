/// <summary>
/// 定义服务端统一的任务类型
/// </summary>
public enum TaskCategory
{
    /// <summary>
    /// 连续登陆
    /// </summary>
    Login,

    /// <summary>
    /// 目前未知业务(可能是主线任务)
    /// </summary>
    Quest,

    /// <summary>
    /// 单词任务
    /// </summary>
    WordTask,

    /// <summary>
    /// 月奖励任务
    /// </summary>
    Month,

    /// <summary>
    /// 本月首次登陆
    /// </summary>
    Fmonth,

    Survey,

    /// <summary>
    /// Month1 to Month3 follow Survey (5) as 6, 7 and 8.
    /// </summary>
    Month1,
    Month2,
    Month3,

    /// <summary>
    /// Season and half-year tiers restart at 26 and 36, leaving gaps after each run of three.
    /// </summary>
    Season1 = 26,
    Season2,
    Season3,

    HalfYear1 = 36,
    HalfYear2,
    HalfYear3,

    //New Season Reward
    Fseason = 100,

    //New HalfYear Reward
    FHalfYear,

    //注册第几天任务
    SignUpDay = 200,

    //玩家升级
    Levelup = 210,

    //主线副本
    BookRoad = 220,

    //卡片收集
    CardCollection = 230,

    //公会等级
    GuildRank = 240, 

    //公会成员等级，集中表现在公会战升级上，因为发放的是Boss挑战卡包
    GuildMemberRank = 250,

    //远征副本评级
    ExpeditionRank = 260,

    //微信普通礼
    SpecialOffer = 270,

    //邀请好友加入我方
    Invite = 280,

    //作为被人邀请的对象打招呼
    Invitee = 290,

    GuildDefenseRank = 300, //保卫工会BOSS排行

    GuildAttackRank = 310, //讨伐工会BOSS排行

    Country = 320,

    Awake = 330,

    /// <summary>
    /// Unknown is -1, outside every real category, so 0 still means Login.
    /// </summary>
    Unknown = -1
}
