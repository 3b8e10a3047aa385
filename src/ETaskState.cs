/// <summary>
/// 定义任务服务端使用的任务状态
/// </summary>
public enum ETaskState
{
    /// <summary>
    /// 未知
    /// </summary>
    Unknown,

    /// <summary>
    /// 锁定
    /// </summary>
    Locked,

    /// <summary>
    /// 解锁
    /// </summary>
    Unlocked,

    /// <summary>
    /// 进行中
    /// </summary>
    Doing,

    /// <summary>
    /// 完成
    /// </summary>
    Complete,

    /// <summary>
    /// 已领取
    /// </summary>
    Rewarded
}
