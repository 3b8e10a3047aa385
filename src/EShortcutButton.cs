using UnityEngine;

/// <summary>
/// Values run 0 to 5 explicitly; Count, 6, is the number of buttons.
/// </summary>
public enum EShortcutButton
{
    /// <summary>
    /// 冒险里程
    /// </summary>
    Progress = 0,

    /// <summary>
    /// 任务
    /// </summary>
    Reward = 1,

    /// <summary>
    /// 主城
    /// </summary>
    Battle = 2,
    
    /// <summary>
    /// 卡牌
    /// </summary>
    Hero = 3,

    /// <summary>
    /// 强化
    /// </summary>
    Upgrate = 4,

    /// <summary>
    /// 词库
    /// </summary>
    Vocabulary = 5,

    /// <summary>
    /// 长度
    /// </summary>
    Count = 6
}
