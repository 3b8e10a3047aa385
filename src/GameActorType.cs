using UnityEngine;


/// <summary>
/// 定义游戏里的角色类型
/// </summary>
public enum GameActorType
{
	/// <summary>
	/// 默认
	/// </summary>
    None = 0x0000,

	/// <summary>
	/// 玩家角色
	/// </summary>
    Role = 0x0001,

	/// <summary>
	/// 怪物角色
	/// </summary>
    Monster = 0x0002,

    Boss = 0x0004,

    UI = 0x0008,

	/// <summary>
	/// Kinds are single bits; Mixed sets every bit of a positive int.
	/// </summary>
	Mixed = 0x7FFFFFFF
}
