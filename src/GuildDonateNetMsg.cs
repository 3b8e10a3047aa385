	/// <summary>
	/// Reports guild donation counters: how many attack and defense donations were made, the
	/// diamonds they total, the resulting bonuses and level gain, and the donation status.
	/// </summary>
	public class GuildDonateNetMsg
	{
		/// <summary>
		/// The status is Waiting until a caller sets it.
		/// </summary>
		DonateStatus dStatus = DonateStatus.Waiting;
		
		public GuildDonateNetMsg ()
		{
		}

        public int Id { get; set; }
        public int AttackDonateCount { get; set; }
        public int DefenseDonateCount { get; set; }
        public int AllAttackDonateDiamonds { get; set; }
        public int AllDefenseDonateDiamonds { get; set; }
        public int AttackIncrease { get; set; }
        public int DefenseIncrease { get; set; }
        public int LevelUp { get; set; }
        public DonateStatus DStatus
        {
            get { return dStatus; }
            set { dStatus = value; }
        }
	}
