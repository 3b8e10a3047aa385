/*
 * Carries a list of recommended guilds; as in GuildRankNetMsg, the list starts empty rather than
 * null.
 */
using System.Collections.Generic;

	public class GuildRecommendNetMsg
	{
		int id = 0;
		List<GuildModel> guildlist = new List<GuildModel>();

		public GuildRecommendNetMsg ()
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
