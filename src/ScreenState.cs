using UnityEngine;

/// <summary>
/// 三个屏幕的工作状态
/// </summary>
public enum ScreenState
{
    /// <summary>
    /// 单词介绍
    /// </summary>
	Word = 0,

    /// <summary>
    /// 移动画面状态
    /// </summary>
	Moving,

	/// <summary>
	/// 出题状态
	/// </summary>
	Question,
	
	/// <summary>
	/// 展示战斗状态
	/// </summary>
	Fighting,
	
	/// <summary>
	/// 增援状态
	/// </summary>
	Helping,
	
	/// <summary>
	/// QuickAnswer 问题状态
	/// </summary>
	QuickAnswer,
	
	/// <summary>
	/// 全体攻击
	/// </summary>
	FullAttack,
	
	/// <summary>
	/// QuickAnswer选错状态
	/// </summary>
	QuickWrong,
	
	/// <summary>
	/// CrazyAnswer解释状态
	/// </summary>
	CrazyAnswer,
	
	/// <summary>
	/// CrazyAnswer选错状态
	/// </summary>
	CrazyWrong,
	
	/// <summary>
	/// 全体攻击
	/// </summary>
	CrazyAttack
}
