/*
 * Carries a guild member query or update: the ids of the guild and the player, with the guild data
 * and member list left null until a sender fills them.
 */
using System.Collections.Generic;

	public class GuildMemberNetMsg
	{
		int id = 0;
		int guildid = 0;
		int playerid = 0;
		
		GuildModel guilddata = null;
		List<GuildMember> memberlist = null;
		
		public GuildMemberNetMsg ()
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
