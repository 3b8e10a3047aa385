/// <summary>
/// 管理工会的窗口类型
/// </summary>
public enum EGuildManageWindow
{
    /// <summary>
    /// 成员列表
    /// </summary>
    MemberList = 0,

    /// <summary>
    /// 工会设置
    /// </summary>
    ConfigPanel,

    /// <summary>
    /// 发布
    /// </summary>
    Publish,

    /// <summary>
    /// 长度
    /// </summary>
    Count,

}
