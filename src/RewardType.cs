/// <summary>
/// 定义游戏内的奖励类型
/// </summary>
public enum RewardType
{
	/// <summary>
	/// 未定义
	/// </summary>
	Unknown = 0,

	/// <summary>
	/// The leading digit groups kinds: Card and RandomCard both start with 3.
	/// </summary>
	Gold = 100001,

	Diamond = 100002,

	Card = 300001,

    RandomCard = 310002,

    Book = 400001,

    DiamondIcon = 500001,

    GuildCoin = 600001
}
