/*
 * Holds a guild's state: identity, level, weekly and total liveness, current and previous rank,
 * notice, member count and the status of its defense and attack bosses. AddLiveness raises weekly
 * and total liveness together and recomputes the level from the total, and GetMaxMember derives
 * capacity from that level. NeedResetRank and ResetEveryWeek handle the weekly rollover, after
 * which the reward checks read RankOld, the rank for the week that just ended.
 */
using System;

    public class GuildModel
    {
        int id = 0;
        int masterid = 0;
        int liveness = 0;
        int oldliveness = 0;
        int totalLiveness = 0;
        string name = string.Empty;
        /// <summary>
        /// new DateTime(1,1,1) is the earliest possible DateTime; with the parameterless
        /// constructor, both createDate and rankUpdateTime keep it.
        /// </summary>
        DateTime createDate = new DateTime(1,1,1);
        int level = 1;
        /// <summary>
        /// Both ranks start at 10000, outside every reward window below.
        /// </summary>
        int rank = 10000;
        int rankold = 10000;
        string notice = string.Empty;
        int count=0;
        /// <summary>
        /// Nullable, so "not set" (null, the starting value) is kept apart from 0.
        /// </summary>
        int? bossLiveness=null;
        DateTime rankUpdateTime = new DateTime(1, 1, 1);
        int attackIncrease = 0;
        int defenseIncrease = 0;

        /// <summary>
        /// These auto-properties have no initializers: the levels and the Opened values start at 0,
        /// and both end times start at DateTime's default.
        /// </summary>
        public int CurDefenseBossLevel { get; set; }
        public int CurAttackBossLevel { get; set; }
        public BossStatus BStatus { get; set; }
        public DateTime DBossEndTime { get; set; }

        public int DBossOpened { get; set; }

        public BossStatus ABStatus { get; set; }
        public DateTime ABossEndTime { get; set; }

        public int ABossOpened { get; set; }

        int guildTotalCount = 0;

        public GuildModel()
		{
		}

        /// <summary>
        /// rankUpdateTime is set to the creation date as well, so the two dates start equal; Id,
        /// level and ranks keep their defaults.
        /// </summary>
        public GuildModel(int _masterid, string _name, int _count, DateTime _createdate)
        {
            this.masterid = _masterid;
            this.name = _name;
            this.createDate = _createdate;
            this.count = _count;
            this.rankUpdateTime = _createdate;
        }

        public int Id {
			get {
                return id;
			}
			set {
                id = value;
			}
		}
        public int PesudoGuildId()
        {
            // Offsets the real id by 100000; for example, id 42 gives 100042.
            return id + 100000;
        }
		public int MasterId {
			get {
                return masterid;
			}
			set {
                masterid = value;
			}
		}
		public string Name {
			get {
                return name;
			}
			set {
                name = value;
			}
		}
        public DateTime CreateDate
        {
			get {
                return createDate;
			}
			set {
                createDate = value;
			}
		}
        public int Level
        {
			get {
                return level;
			}
			set {
                level = value;
			}
		}
        //最多人数
        public int GetMaxMember()
        {
            // Level 1 allows 10 members and each level adds one more, up to 100 at level 91 and
            // above.
            return Math.Min(9 + level, 100);
        }
        //当前排名
        public int Rank
        {
			get {
                return rank;
			}
			set {
                rank = value;
			}
		}
        //旧排名
        public int RankOld
        {
			get {
                return rankold;
			}
			set {
                rankold = value;
			}
		}
        //当周公会贡献
        public int Liveness
        {
			get {
                return liveness;
			}
			set {
                liveness = value;
			}
		}
        //旧贡献
        public int OldLiveness
        {
			get {
                return oldliveness;
			}
			set {
                oldliveness = value;
			}
		}
        //总累计贡献
        public int TotalLiveness
        {
            get
            {
                return totalLiveness;
            }
            set
            {
                totalLiveness = value;
            }
        }
        //增加贡献
        public void AddLiveness(int ln)
        {
            // Weekly and total liveness grow together, but only the weekly value is zeroed by
            // ResetEveryWeek, so TotalLiveness keeps rising across weeks. Level is then replaced
            // by whatever GuildConfigTable returns for the new total, so it follows TotalLiveness
            // rather than the weekly value.
            this.liveness += ln;
            this.totalLiveness += ln;
            //计算当前等级
            this.level = GuildConfigTable.Instance.CalcLevelByLiveness(this.totalLiveness);
        }
        public string Notice
        {
            get
            {
                return notice;
            }
            set
            {
                notice = value;
            }
        }
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }
        public int? BossLiveness
        {
            get
            {
                return bossLiveness;
            }
            set
            {
                bossLiveness = value;
            }
        }

        //综合排名刷新时间
        public DateTime RankUpdateTime
        {
            get
            {
                return rankUpdateTime;
            }
            set
            {
                rankUpdateTime = value;
            }
        }

        //攻击加成百分比
        public int AttackIncrease
        {
            get
            {
                return attackIncrease;
            }
            set
            {
                attackIncrease = value;
            }
        }
        //防御加成百分比
        public int DefenseIncrease
        {
            get
            {
                return defenseIncrease;
            }
            set
            {
                defenseIncrease = value;
            }
        }

        //是否需要重置排名
        public bool NeedResetRank(DateTime curdate)
        {
            // Looks only at the weekday, so it returns true for every call made on a Monday and
            // false on all other days.
            return curdate.DayOfWeek == DayOfWeek.Monday;
        }
        //新的一周开始，重置排名，重置贡献
        public void ResetEveryWeek(int currank)
        {
            // Saves the current rank before replacing it with currank, and weekly liveness before
            // zeroing it; reversing either pair would lose last week's value.
            rankold = rank;
            rank = currank;

            OldLiveness = liveness;
            liveness = 0;
        }
        //MVP奖励
        public bool CouldReceiveRankReward()
        {
            // A rank of 1 to 10 last week qualifies; the default of 10000 and a rank of 0 do not.
            return rankold >= 1 && rankold <= 10 ;
        }

        //new MVP
        public bool CouldReceiveRankRewardNew()
        {
            // A wider window of ranks 1 to 50; CouldRecieveRankInternalReward below uses the same
            // bounds.
            return rankold >= 1 && rankold <= 50;
        }

        //帮贡榜发放奖励
        public bool CouldRecieveRankInternalReward()
        {
            return rankold >= 1 && rankold <= 50;
        }

        public int GuildTotalCount
        {
            get
            {
                return guildTotalCount;
            }
            set
            {
                guildTotalCount = value;
            }
        }
	}
