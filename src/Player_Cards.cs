/*
 * Keeps the player's time card state: whether a month card is active, and per-period counters that
 * CheckAndSaveTimeCard raises and CouldReceiveFirstTimeCardReward reads.
 */
using UnityEngine;

public partial class Player
{
    //是否开通了月卡
    bool hasMonthCard = false;
    public bool HasMonthCard
    {
        get { return hasMonthCard; }
        set { hasMonthCard = value; }
    }

    /// <summary>
    /// CouldReceiveFirstTimeCardReward accepts these counters only when they equal exactly 1; zero
    /// or higher values fail.
    /// </summary>
    int firstMonthCard;
    public int FirstMonthCard
    {
        get { return firstMonthCard; }
        set { firstMonthCard = value; }
    }

    int firstSeasonCard;
    public int FirstSeasonCard
    {
        get { return firstSeasonCard; }
        set { firstSeasonCard = value; }
    }

    int firstHalfYearCard;
    public int FirstHalfYearCard
    {
        get { return firstHalfYearCard; }
        set { firstHalfYearCard = value; }
    }
}
