/*
 * Tracks one player's guild membership: title, weekly liveness and rank, last week's copies used
 * for rewards, a daily liveness cap, donation totals and reward-claimed flags. AddTodayLiveness is
 * the earning path: on a new day it rolls the daily counter, and it caps each day at 200 before
 * adding to weekly Liveness. ResetEveryWeek moves the week's rank and liveness into the Old fields
 * and clears the reward flags. The reward checks read oldrank, so after that reset they reflect
 * the week just ended.
 */
using System;

    public class GuildMember
    {
        int id=0;
        int guildid = 0;
        int playerid = 0;
        int liveness = 0;
        int oldliveness = 0;
        /// <summary>
        /// Both ranks start at 10000, which lies outside the rank-1 window that
        /// CouldReceiveInternalReward checks.
        /// </summary>
        int rank = 10000;
        int oldrank = 10000;
        EGuildTitle title = EGuildTitle.Newbie;
        TaskCategory monthTaskType = TaskCategory.Unknown;
        string name = string.Empty;
        int level = 0;
        int curGuildDefenseFight = 0;            //每个人选择的防守怪
        int curGuildAttackFight = 0;                //每个人选择的进攻怪
        TeamCharacter leader = null;        //出战英雄

        /// <summary>
        /// Liveness earned on the calendar day of livenessUpdate; it only makes sense together with
        /// that date.
        /// </summary>
        int todayLiveness=0;
        /// <summary>
        /// Both dates default to the UTC time of construction.
        /// </summary>
        DateTime livenessUpdate = DateTime.UtcNow;

        DateTime joindate = DateTime.UtcNow;
        /// <summary>
        /// Used as flags; ResetEveryWeek sets both back to 0.
        /// </summary>
        int haveGuildRankReward = 0;
        int haveGuildRankMemberReward = 0;

        public GuildMember()
		{
		}

        /// <summary>
        /// Fills the identity and display fields; everything else keeps its initializer, so
        /// liveness is 0 and both ranks are 10000.
        /// </summary>
        public GuildMember(int _guildid, int _playerid, EGuildTitle _title, string _name, int _level)
        {
            this.guildid = _guildid;
            this.playerid = _playerid;
            this.title = _title;
            this.name = _name;
            this.level = _level;
        }

        //捐赠钻石
        public int DonateDefenseDiamonds { get; set; }
        public int DonateAttackDiamonds { get; set; }

        //捐赠总钻石
        public int DonateTotalDefenseDiamonds { get; set; }
        public int DonateTotalAttackDiamonds { get; set; }

        //捐献的次数
        public int DefenseDonateCount { get; set; }
        public int AttackDonateCount { get; set; }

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
        public EGuildTitle Title
        {
			get {
                return title;
			}
			set {
                title = value;
			}
		}
        /// <summary>
        /// True for a Master or an Elder; any other title is not a ruler.
        /// </summary>
        public bool IsRuler()
        {
            return IsMaster() || IsElder();
        }
        public bool IsMaster()
        {
            return title == EGuildTitle.Master;
        }
        public bool IsElder()
        {
            return title == EGuildTitle.Elder;
        }
        //当前贡献
		public int Liveness {
			get {
                return liveness;
			}
			set {
                liveness = value;
			}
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
        //上一周排名 奖励发放
        public int OldRank
        {
			get {
                return oldrank;
			}
			set {
                oldrank = value;
			}
		}
        //新的一周开始，重置排名，重置贡献
        public void ResetEveryWeek()
        {
            // Order matters: rank and liveness are copied to the Old fields before they are
            // overwritten.
            oldrank = rank;
            rank = 1;//默认排名为1

            OldLiveness = liveness;
            liveness = 0;

            haveGuildRankMemberReward = 0;
            haveGuildRankReward = 0;
        }
        //上周贡献 奖励发放
        public int OldLiveness
        {
			get {
                return oldliveness;
			}
			set {
                oldliveness = value;
			}
		}
        public TaskCategory MonthTaskType
        {
			get {
                return monthTaskType;
			}
			set {
                monthTaskType = value;
			}
		}
        public string Name
        {
			get {
                return name;
			}
			set {
                name = value;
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

        public int CurGuildDefenseFight
        {
            get { return curGuildDefenseFight; }
            set { curGuildDefenseFight = value; }
        }
        public int CurGuildAttackFight
        {
            get { return curGuildAttackFight; }
            set { curGuildAttackFight = value; }
        }

        //出战英雄
        public TeamCharacter Leader
        {
            get { return leader; }
            set { leader = value; }
        }
        public int TodayLiveness
        {
            get
            {
                return todayLiveness;
            }
            set
            {
                todayLiveness = value;
            }
        }

        public DateTime LivenessUpdate
        {
            get
            {
                return livenessUpdate;
            }
            set
            {
                livenessUpdate = value;
            }
        }

        //判断上次贡献增加时 是否是上一天
        public bool IsLastDayRecord(DateTime curdate)
        {
            // Compares calendar dates only, so 23:59 followed by 00:01 the next day counts as a
            // new day. A curdate earlier than the last update gives a negative count and is
            // treated as the same day.
            return curdate.Date.Subtract(livenessUpdate.Date).Days > 0;
        }
        //重置贡献
        public void ResetLiveness(DateTime curdate)
        {
            // Clears today's counter without touching weekly Liveness.
            this.todayLiveness = 0;
            this.livenessUpdate = curdate;
        }
        //增加贡献 返回增加的贡献
        public int AddTodayLiveness(int ln, DateTime curdate)
        {
            // On a new day the counter is replaced by ln and all of ln is added, so this first
            // grant of the day is not trimmed to 200.
            if (IsLastDayRecord(curdate))
            {
                this.todayLiveness = ln;
                this.livenessUpdate = curdate;
                this.Liveness += ln;
                return ln;
            }
            else
            {
                // Already at the daily cap of 200: nothing is added, and livenessUpdate is left as
                // it was.
                if (this.todayLiveness >= 200)
                {
                    return 0;
                }
                else
                {
                    this.todayLiveness += ln;
                    int afterLn = ln;
                    if (this.todayLiveness > 200)
                    {
                        // Keeps only the part that fits under 200. For example, with 180 already
                        // earned and ln 50, the counter reaches 230 and afterLn = 200 - 230 + 50 =
                        // 20.
                        afterLn = 200 - this.todayLiveness + ln;
                    }

                    // Clamps the counter back to 200; in the example it ends at 200 and Liveness
                    // grows by 20.
                    this.todayLiveness = Math.Min(this.todayLiveness, 200);
                    this.Liveness += afterLn;
                    this.livenessUpdate = curdate;
                    return afterLn;
                }
            }
        }

        //本周是否已经领取对战奖励
        public int HaveGuildRankReward
        {
            get
            {
                return haveGuildRankReward;
            }
            set {
                haveGuildRankReward = value;
            }
        }

        //本周是否已经领取家族贡献奖励
        public int HaveGuildRankMemberReward
        {
            get
            {
                return haveGuildRankMemberReward;
            }
            set
            {
                haveGuildRankMemberReward = value;
            }
        }

        /// <summary>
        /// For example, guildrank_ 3 with oldrank 7 gives 3007, while an oldrank left at its
        /// default of 10000 gives 13000.
        /// </summary>
        public int GetGuildMemberRankRewardId(int guildrank_)
        {
            //ID=guild主类型*1000+该玩家在该家族位次
            return guildrank_ * 1000 + oldrank;
        }

        //MON奖励
        public bool CouldReceiveInternalReward()
        {
            // Both bounds are 1, so this is true only when last week's rank was exactly 1.
            return oldrank >= 1 && oldrank <= 1;
        }

        //加入时间
        public DateTime JoinDate
        {
            get
            {
                return joindate;
            }
            set
            {
                joindate = value;
            }
        }
    }
