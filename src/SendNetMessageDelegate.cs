using NetSystem;


/// <summary>
/// 定义处理网络消息的回调类型
/// </summary>
/// <param name="netmsg"></param>
public delegate void SendNetMessageDelegate(Message netmsg, Utils.NetMessageDelegate callback);
