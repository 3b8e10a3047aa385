/*
 * Carries the result of loading a guild for a player: the guild, its members and a LessLiveness
 * count. The guild and member list stay null until filled.
 */
using System.Collections.Generic;

	public class GuildLoadNetMsg
	{
		int id = 0;
		int guildid = 0;
		int playerid = 0;
		
		GuildModel guilddata = null;
		List<GuildMember> memberlist = null;
        /// <summary>
        /// The field is named livenessLess but exposed as LessLiveness; it starts at 0.
        /// </summary>
        int livenessLess = 0;

        public GuildLoadNetMsg()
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
		public GuildModel GuildData {
			get {
				return guilddata;
			}
			set {
				guilddata = value;
			}
		}
		public List<GuildMember> MemberList {
			get {
				return memberlist;
			}
			set {
				memberlist = value;
			}
		}
        public int LessLiveness
        {
            get
            {
                return livenessLess;
            }
            set
            {
                livenessLess = value;
            }
        }
	}
