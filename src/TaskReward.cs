/// <summary>
/// 描述主城首页“任务标志”需要显示的信息
/// </summary>
public enum TaskReward
{
    /// <summary>
    /// 金币奖励
    /// </summary>
    Coin = 0,

    /// <summary>
    /// 钻石奖励
    /// </summary>
    Diamond,

    /// <summary>
    /// 卡牌奖励
    /// </summary>
    Card,

    /// <summary>
    /// 奖励类型可以为物品或者卡牌
    /// </summary>
    Reward,

    /// <summary>
    /// 公会币
    /// </summary>
    GuildCoin,

    /// <summary>
    /// Gold aliases Coin, both 0; GuildCoin follows Reward as 4.
    /// </summary>
    Gold = Coin
}
