	/// <summary>
	/// Carries guild creation data: the new guild, its founding member and an optional packet
	/// string.
	/// </summary>
	public class GuildCreateNetMsg
	{
		int id = 0;
		string packetString = null;
		/// <summary>
		/// GuildData and Member start as new empty objects, so they stay non-null until someone
		/// assigns null; PacketString starts null.
		/// </summary>
		GuildModel guilddata = new GuildModel();
		GuildMember member = new GuildMember();
		
		public GuildCreateNetMsg ()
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
		public GuildMember Member {
			get {
				return member;
			}
			set {
				member = value;
			}
		}
		public string PacketString {
			get {
				return packetString;
			}
			set {
				packetString = value;
			}
		}
	}
