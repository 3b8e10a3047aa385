	/// <summary>
	/// Carries a title change inside a guild: the guild, the two members involved (Ruler and
	/// Member) and the new title. NewTitle has no initializer, so it holds the enum's zero value
	/// until set.
	/// </summary>
	public class GuildPromoteNetMsg
	{
		int id = 0;
		EGuildTitle newtitle;
		
		GuildModel guilddata = null;
		GuildMember ruler = null;
		GuildMember member = null;
		
		public GuildPromoteNetMsg ()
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
		public EGuildTitle NewTitle {
			get {
				return newtitle;
			}
			set {
				newtitle = value;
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
		public GuildMember Member {
			get {
				return member;
			}
			set {
				member = value;
			}
		}
	}
