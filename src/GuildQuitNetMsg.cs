	/// <summary>
	/// Carries a player's departure from a guild by guild and player id, with the member's record
	/// left null until a sender sets it.
	/// </summary>
	public class GuildQuitNetMsg
	{
		int id = 0;
		int guildid = 0;
		int playerid = 0;
		
		GuildMember member = null;
		
		public GuildQuitNetMsg ()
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
		public GuildMember Member {
			get {
				return member;
			}
			set {
				member = value;
			}
		}
	}
