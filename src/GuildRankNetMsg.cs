/*
 * Carries a list of guilds for a ranking view; the list starts empty rather than null.
 */
using System.Collections.Generic;

	public class GuildRankNetMsg
	{
		int id = 0;
		List<GuildModel> guildlist = new List<GuildModel>();

		public GuildRankNetMsg ()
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
		public List<GuildModel> GuildList {
			get {
				return guildlist;
			}
			set {
				guildlist = value;
			}
		}
	}
