/// <summary>
/// 登录配置的回调类型
/// </summary>
/// <param name="info"></param>
public delegate void LoginConfigDelegate(LoginConfigInfo info);
