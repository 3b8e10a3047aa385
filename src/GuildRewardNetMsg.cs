/*
 * Carries a guild reward result: the guild, the member, a target task and the rewards granted.
 */
using System.Collections.Generic;

	public class GuildRewardNetMsg
	{
		int id = 0;
		GuildModel guilddata = null;
		GuildMember member = null;
		TaskProgress targetTask = null;

        /// <summary>
        /// Only the reward list starts non-null, as an empty list; the guild, member and task start
        /// null.
        /// </summary>
        List<RewardData> rewardList = new List<RewardData>();

        public GuildRewardNetMsg ()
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
		public TaskProgress TargetTask {
			get {
				return targetTask;
			}
			set {
				targetTask = value;
			}
		}
        public List<RewardData> RewardList
        {
			get {
				return rewardList;
			}
			set {
				rewardList = value;
			}
		}
	}
