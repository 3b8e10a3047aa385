	/// <summary>
	/// Carries a guild rename: the guild, the player asking and the new name, which starts as an
	/// empty string rather than null.
	/// </summary>
	public class GuildChangeNameNetMsg
	{
		int id = 0;
		int guildid = 0;
		int playerid = 0;
		string newname = string.Empty;
		
		public GuildChangeNameNetMsg ()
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
		public string NewName {
			get {
				return newname;
			}
			set {
				newname = value;
			}
		}
	}
