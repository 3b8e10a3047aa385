/// <summary>
/// 定义术语的学习流程
/// </summary>
public enum TutorialStep_1 : short
{
    /// <summary>
    /// 无效的时刻
    /// </summary>
    none = -1,

    /// <summary>
    /// 册封状态
    /// </summary>
    crazy_0,

    /// <summary>
    /// 正式状态
    /// </summary>
    crazy_1,

    /// <summary>
    /// 分享状态
    /// </summary>
    crazy_2,

    /// <summary>
    /// 重新选择词汇
    /// </summary>
    crazy_3,

    /// <summary>
    /// 切换为大词牢狱
    /// </summary>
    crazy_4,

    /// <summary>
    /// 开始粉碎
    /// </summary>
    crazy_5,

    /// <summary>
    /// tearmSet1_3 follows crazy_5 as 6; values are stored in a short.
    /// </summary>
    tearmSet1_3
}
