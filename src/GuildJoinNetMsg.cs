/*
 * Carries a guild join request and its answer: the ids of the guild and the player, plus the
 * guild's data and member list once filled in.
 */
using System.Collections.Generic;

	public class GuildJoinNetMsg
	{
		int id = 0;
		int guildid = 0;
		int playerid = 0;
		
		/// <summary>
		/// Both start null, so a message holding only the ids leaves them null.
		/// </summary>
		GuildModel guilddata = null;
		List<GuildMember> memberlist = null;
		
		public GuildJoinNetMsg ()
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
			
	}
