/// <summary>
/// 定义游戏里使用的基本状态类型
/// </summary>
public enum GameStatus
{
    /// <summary>
    /// Values are explicit, so reordering these lines keeps the numbers.
    /// </summary>
    Locked = 0,

    Unlocked = 1,

    InGame = 2,

    Complete = 3
}
