using System.Security.Cryptography;
using LitJson;
using UnityEngine;

/// <summary>
/// Layers step by 100 in ascending order; a later layer has a higher value.
/// </summary>
public enum EUILayer
{
    /// <summary>
    ///  火效，血条等
    /// </summary>
    Background = 0,

	/// <summary>
	/// 主窗口层
	/// </summary>
	MainUI = 100,
	
	/// <summary>
	/// 子窗口层
	/// </summary>
	NormalUI = 200,
	
	/// <summary>
	/// 弹窗层
	/// </summary>
	ChildUI = 300,

    /// <summary>
    /// 提示弹窗层
    /// </summary>
    PopTipUI = 400,
	
	/// <summary>
	/// FTE层
	/// </summary>
	Topest = 500,
	
}
