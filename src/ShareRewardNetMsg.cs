using System;

public class ShareRewardNetMsg
{
	private int id;
	private int playerid;
	private string platform= string.Empty;
	/// <summary>
	/// Defaults to UTC at construction, while CheckTaskMsg and TaskProgress default to local time.
	/// Convert to one clock before comparing them.
	/// </summary>
	private DateTime lastShareTime= DateTime.UtcNow;
	private string packetString=string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="ShareRewardNetMsg"/> class.
	/// </summary>
	public ShareRewardNetMsg ()
	{
	}

	/// <summary>
	/// 消息id
	/// </summary>
	/// <value>The identifier.</value>
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	/// <summary>
	/// 玩家id
	/// </summary>
	/// <value>The player identifier.</value>
	public int PlayerId {
		get {
			return playerid;
		}

		set {
			playerid = value;
		}
	}

	public string Platform{
		get {
			return platform;
		}
		set {
			platform = value;
		}
	}

	public DateTime LastShareTime{
		get {
			return lastShareTime;
		}
		set {
			lastShareTime = value;
		}
	}

	public string PacketString{
		get{
			return packetString;
		}
		set {
			packetString = value;
		}
	}
}
