/// <summary>
/// 错误码定义
/// </summary>
public enum MNEErrorCode
{
    /// <summary>
    /// 默认值，不存在
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// 玩家昵称重复
    /// </summary>
    DuplicatePlayerName = 100001,

    /// <summary>
    /// 玩家不存在
    /// </summary>
    NoPlayerFound = 101001,

    /// <summary>
    /// 分享奖励已领取
    /// </summary>
    ShareRewardNotReady = 201001,

    /// <summary>
    /// 金币不足
    /// </summary>
    GoldNotEnough = 900001,

    /// <summary>
    /// 钻石不足
    /// </summary>
    DiamondNotEnough = 900002,

    /// <summary>
    /// 升级材料为空
    /// </summary>
    LevelupMaterialEmpty = 301001,

    /// <summary>
    /// 卡牌不存在
    /// </summary>
    NotFoundTheCard = 302001,

    /// <summary>
    /// 送出卡牌为空
    /// </summary>
    SentCardIsEmpty = 302002,

    /// <summary>
    /// 好友不存在
    /// </summary>
    NotFoundFriend = 401001,

    /// <summary>
    /// 不存在好友关系
    /// </summary>
    NotFoundFriendLoveMe = 401002,

    /// <summary>
    /// 好友数超过限额
    /// </summary>
    FriendOutOfRange,

    /// <summary>
    /// 公会已创建不可再创建
    /// </summary>
    GuildHaveCreated = 501001,

    /// <summary>
    /// 公会重名
    /// </summary>
    GuildDuplicateName,

    /// <summary>
    /// 玩家等级不足不能创建
    /// </summary>
    GuildLevelNotEnough,

    /// <summary>
    /// 玩家还在退会冷却期间不可加入
    /// </summary>
    GuildCreateDontQuitYet,

    /// <summary>
    /// 公会不存在
    /// </summary>
    GuildDontExist,

    /// <summary>
    /// 玩家已在公会中
    /// </summary>
    GuildMemberExist,

    /// <summary>
    /// 玩家已不在公会中
    /// </summary>
    GuildMemberDontExist,

    /// <summary>
    /// 玩家权限不足
    /// </summary>
    GuildNoAuthority,

    /// <summary>
    /// 被踢出公会
    /// </summary>
    GuildYouAreKickOut,

    /// <summary>
    /// 长老职位达和上限
    /// </summary>
    GuildElderReachMax,

    /// <summary>
    /// 工会成员已达上限
    /// </summary>
    GuildMemberCountReachMax,

    /// <summary>
    /// 奖励已经被领取过
    /// </summary>
    GuildRewardRejected,

    /// <summary>
    /// 刚退出公会一天
    /// </summary>
    GuildQuitOneDay,

    /// <summary>
    /// 公会boss已死亡
    /// </summary>
    GuildNoBossLiveness,

    /// <summary>
    /// 玩家没有开通这本书
    /// </summary>
    BookProgressNotFound = 601001,

    /// <summary>
    /// 玩家没有这个场景怪物的通关记录
    /// </summary>
    SceneMonsterNotFound = 701001,

    /// <summary>
    /// 未定义的MNF返回码
    /// </summary>
    Undefined = 701002,

    /// <summary>
    /// No error code: the same value as the default, Unknown.
    /// </summary>
    OK = Unknown,
    NONE = Unknown,
}
