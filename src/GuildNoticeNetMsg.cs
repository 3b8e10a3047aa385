	/// <summary>
	/// Carries a guild notice change: the guild, the player making it and the notice text, which
	/// starts as an empty string rather than null.
	/// </summary>
	public class GuildNoticeNetMsg
	{
		int id = 0;
		int guildid = 0;
		int playerid = 0;
		string notice = string.Empty;
		
		public GuildNoticeNetMsg ()
		{
		}
		
		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}
		public int GuildId {
			get {
				return guildid;
			}
			set {
				guildid = value;
			}
		}
		public int PlayerId {
			get {
				return playerid;
			}
			set {
				playerid = value;
			}
		}
		public string Notice {
			get {
				return notice;
			}
			set {
				notice = value;
			}
		}
	}
