/// <summary>
/// 通讯处消息状态的定义
/// </summary>
public enum GameMessageState
{
	/// <summary>
	/// 未知
	/// </summary>
	None,

	/// <summary>
	/// 等待处理
	/// </summary>
	Waiting,

	/// <summary>
	/// 已处理
	/// </summary>
	Checked,

	/// <summary>
	/// 需要主线程处理
	/// </summary>
	Dead
}
