using UnityEngine;

/// <summary>
/// 主界面上“按钮簇”的枚举
/// </summary>
public enum EMainButton
{
    /// <summary>
    /// 主窗口
    /// </summary>
    MainWindow = 0,

    /// <summary>
    /// 冒险按钮窗口
    /// </summary>
    Adventure = 1,

    /// <summary>
    /// 学习按钮窗口
    /// </summary>
    Learn,

    /// <summary>
    /// 商店按钮窗口
    /// </summary>
    Shop,

    /// <summary>
    /// 好友按钮窗口
    /// </summary>
    Friend,

    /// <summary>
    /// 配置按钮窗口
    /// </summary>
    Config,

    /// <summary>
    /// 长度
    /// </summary>
    Count,

    /// <summary>
    /// Len aliases Count, which is 6, the number of windows from MainWindow through Config.
    /// </summary>
    Len = Count,
}
