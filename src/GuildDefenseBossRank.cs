using System;

	/// <summary>
	/// Describes one player's entry on a guild defense boss damage ranking: who dealt how much
	/// damage at which boss level, along with the player's display details.
	/// </summary>
	public class GuildDefenseBossRank
	{
        Gender gender = new Gender();
        int heroId = 0;
        TeamCharacter hero = null;
        TaskCategory monthTaskType = TaskCategory.Unknown;

        public GuildDefenseBossRank()
        {
        }

        /// <summary>
        /// These auto-properties have no initializers: the numbers start at 0 and PlayerName starts
        /// null.
        /// </summary>
        public int GuildDefenseBossRankId { get; set; }
        public int PlayerId { get; set; }
        public int GuildModelId { get; set; }
        public string PlayerName { get; set; }
        public int PlayerLevel { get; set; }
        public int Damage { get; set; }

        public int BossLevel { get; set; }
        /// <summary>
        /// Has no initializer, so an entry that is never updated holds DateTime's default value.
        /// </summary>
        public DateTime UpdateDate { get; set; }
        public TaskCategory MonthTaskType
        {
            get { return monthTaskType; }
            set { monthTaskType = value; }
        }
        //玩家性别
        public Gender Gender
        {
            get { return gender; }
            set { gender = value; }
        }
        //玩家当前英雄ID(普通人默认为0)
        public int HeroId
        {
            get { return heroId; }
            set { heroId = value; }
        }
        //玩家英雄
        public TeamCharacter Hero
        {
            get { return hero; }
            set { hero = value; }
        }
	}
