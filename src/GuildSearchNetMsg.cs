	/// <summary>
	/// Carries a guild lookup by id; TargetGuild holds the guild that was found and stays null
	/// until a sender sets it.
	/// </summary>
	public class GuildSearchNetMsg
	{
		int id = 0;
		int guildid = 0;
		GuildModel targetguild = null;
		
		public GuildSearchNetMsg ()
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
		public GuildModel TargetGuild {
			get {
				return targetguild;
			}
			set {
				targetguild = value;
			}
		}
	}
