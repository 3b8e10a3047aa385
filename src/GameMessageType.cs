/// <summary>
/// 定义游戏通用消息类型
/// </summary>
public enum GameMessageType
{
	/// <summary>
	/// 无
	/// </summary>
	None,

	/// <summary>
	/// 攻击类
	/// </summary>
	Attack,

	/// <summary>
	/// 治疗类
	/// </summary>
	Heal,

	/// <summary>
	/// 死亡
	/// </summary>
	Dead,

    Reborn,

    /// <summary>
    /// EndTail is 5, one past Reborn, the last message type.
    /// </summary>
    EndTail
}
