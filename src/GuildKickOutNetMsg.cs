	/// <summary>
	/// Describes a kick from a guild, with the guild's data and the two members involved, Ruler and
	/// Loser; all three start null until set.
	/// </summary>
	public class GuildKickOutNetMsg
	{
		int id = 0;
		GuildModel guilddata = null;
		GuildMember ruler = null;
		GuildMember loser = null;
		
		public GuildKickOutNetMsg ()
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
		public GuildModel GuildData {
			get {
				return guilddata;
			}
			set {
				guilddata = value;
			}
		}
		public GuildMember Ruler {
			get {
				return ruler;
			}
			set {
				ruler = value;
			}
		}
		public GuildMember Loser {
			get {
				return loser;
			}
			set {
				loser = value;
			}
		}
	}
