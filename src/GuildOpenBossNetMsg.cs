    /// <summary>
    /// Reports the opening of a guild boss: which guild, which boss type, the defense and attack
    /// boss statuses and levels, and an optional boss liveness that starts null.
    /// </summary>
    public class GuildOpenBossNetMsg
    {
        int? bossLiveness = null;
        public GuildOpenBossNetMsg()
        {
        }


        public int GuildId { get; set; }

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
        public BossStatus BStatus { get; set; }
        public BossStatus ABStatus { get; set; }

        public int CurDefenseBossLevel { get; set; }
        public int CurAttackBossLevel { get; set; }
        /// <summary>
        /// =0 防御开,=1 进攻开
        /// </summary>
        public int BossType { get; set; }
    }
