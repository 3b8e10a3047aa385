/// <summary>
/// 定义选项的结果
/// </summary>
public enum SelectResult
{
    Right = 0,

    Excellent = 1,

    Wrong = 2,

    AskHelp = 3,

    Timeout = 4,

    Learn = 5,

    /// <summary>
    /// Default shares Right's value 0, so a zeroed value reads as Right.
    /// </summary>
    Default = Right
}
