/*
 * Tracks the player's time card: its start date and a TaskCategory naming both the period (month,
 * season, half year) and a number 1 to 3. The predicates group the nine period-number values by
 * period or by number and gate features on them, CheckAndSaveTimeCard resets the category to
 * Unknown or raises the first-card counters, and TimeCardTimeLeft turns the start date into
 * remaining days.
 */
using System;

public partial class Player
{
    
    //月卡1个月时间
    DateTime monthCardStartDate = DateTime.Now.Date.Subtract(new TimeSpan(10000, 1, 1, 1));

    public DateTime MonthCardStartDate
    {
        get { return monthCardStartDate; }
        set { monthCardStartDate = value; }
    }

    TaskCategory monthTaskType = TaskCategory.Unknown;
    public TaskCategory MonthTaskType
    {
        get { return monthTaskType; }
        set { monthTaskType = value; }
    }

    public bool HasMonthReward()
    {
        return monthTaskType == TaskCategory.Month1 ||
            monthTaskType == TaskCategory.Month2 ||
            monthTaskType == TaskCategory.Month3;
    }

    public bool HasSeasonReward()
    {
        return monthTaskType == TaskCategory.Season1 ||
            monthTaskType == TaskCategory.Season2 ||
            monthTaskType == TaskCategory.Season3;
    }

    public bool HasHalfYearReward()
    {
        return monthTaskType == TaskCategory.HalfYear1 ||
            monthTaskType == TaskCategory.HalfYear2 ||
            monthTaskType == TaskCategory.HalfYear3;
    }

    public bool HasTimeCardReward()
    {
        return IsTimeCard(monthTaskType);
    }

    public bool HasTimeCard1()
    {
        return IsTimeCard1(monthTaskType);
    }

    public bool HasTimeCard2()
    {
        return IsTimeCard2(monthTaskType);
    }

    public bool HasTimeCard3()
    {
        return IsTimeCard3(monthTaskType);
    }

    /// <summary>
    /// True for any of the nine period-number values; Month, Fmonth, Fseason, FHalfYear and Unknown
    /// give false.
    /// </summary>
    public static bool IsTimeCard(TaskCategory monthTaskType)
    {
        return (IsTimeCard1(monthTaskType) || IsTimeCard2(monthTaskType) || IsTimeCard3(monthTaskType));
    }

    public static bool IsTimeCard1(TaskCategory monthTaskType)
    {
        return (monthTaskType == TaskCategory.Month1 || monthTaskType == TaskCategory.Season1 || monthTaskType == TaskCategory.HalfYear1);
    }

    public static bool IsTimeCard2(TaskCategory monthTaskType)
    {
        return (monthTaskType == TaskCategory.Month2 || monthTaskType == TaskCategory.Season2 || monthTaskType == TaskCategory.HalfYear2);
    }

    public static bool IsTimeCard3(TaskCategory monthTaskType)
    {
        return (monthTaskType == TaskCategory.Month3 || monthTaskType == TaskCategory.Season3 || monthTaskType == TaskCategory.HalfYear3);
    }

    public bool CouldShowDiagram(DateTime datetime)
    {
        // Number 2 and 3 cards pass regardless of date; otherwise it needs hasMonthCard and at
        // most 30 whole days since the start, so a start at midnight on day 1 passes at noon on
        // day 31 (30 days) and fails from day 32.
        if ((hasMonthCard &&
            datetime.Subtract(monthCardStartDate).Days <= 30) ||
            (MonthTaskType == TaskCategory.Month2 ||
            MonthTaskType == TaskCategory.Month3 ||
            MonthTaskType == TaskCategory.Season2 ||
            MonthTaskType == TaskCategory.Season3 ||
            MonthTaskType == TaskCategory.HalfYear2 ||
            MonthTaskType == TaskCategory.HalfYear3))
        {
            return true;
        }
        else 
        {
            return false;
        }
    }

    public bool CouldEnterSportScene()
    {
        // Number 1 and number 3 cards of any period allow entry; number 2 does not.
        return (IsTimeCard1(MonthTaskType) || IsTimeCard3(MonthTaskType));
    }

    public bool CouldReceiveFirstTimeCardReward()
    {
        // Only the counter matching the current period is checked, and it must equal exactly 1.
        if ((HasMonthReward() && FirstMonthCard == 1) ||
            (HasSeasonReward() && FirstSeasonCard == 1) ||
            (HasHalfYearReward() && FirstHalfYearCard == 1))
        {
            return true;
        }

        return false;
    }

    public void CheckAndSaveTimeCard()
    {
        CheckAndSaveTimeCard(monthTaskType);
    }

    public void CheckAndSaveTimeCard(TaskCategory timeCardType)
    {
        // Period cases clear the category when Utils.IsLastMonth, IsLastSeason or IsLastHalfYear
        // returns true for the start date; the first-card categories only raise their counter, and
        // any other value changes nothing.
        switch (timeCardType)
        {
            // Plain Month shares the month check with the three numbered month values.
            case TaskCategory.Month:
            case TaskCategory.Month1:
            case TaskCategory.Month2:
            case TaskCategory.Month3:
                {
                    if (Utils.IsLastMonth(MonthCardStartDate) == true)
                    {
                        MonthTaskType = TaskCategory.Unknown;
                    }
                }
                break;
            case TaskCategory.Fmonth:
                {
                    FirstMonthCard += 1;
                }
                break;
            case TaskCategory.Season1:
            case TaskCategory.Season2:
            case TaskCategory.Season3:
                {
                    if (Utils.IsLastSeason(monthCardStartDate) == true)
                    {
                        MonthTaskType = TaskCategory.Unknown;
                    }
                }
                break;
            case TaskCategory.Fseason:
                {
                    FirstSeasonCard += 1;
                }
                break;
            case TaskCategory.HalfYear1:
            case TaskCategory.HalfYear2:
            case TaskCategory.HalfYear3:
                {
                    if (Utils.IsLastHalfYear(monthCardStartDate) == true)
                    {
                        MonthTaskType = TaskCategory.Unknown;
                    }
                }
                break;
            case TaskCategory.FHalfYear:
                {
                    FirstHalfYearCard += 1;
                }
                break;
        }
    }

    public int TimeCardTimeLeft(DateTime curdate)
    {
        int totalday = 0;
        // Elapsed days count calendar dates only, so the time of day is ignored here, unlike in
        // CouldShowDiagram.
        int eslapsedday = curdate.Date.Subtract(MonthCardStartDate.Date).Days;

        if (HasMonthReward())
        {
            // Example: started on the 5th and checked on the 20th gives 15 elapsed days and 16
            // left; past the period the result turns negative, and without a period reward it
            // stays 0.
            totalday = 31 - eslapsedday;
        }
        else if (HasSeasonReward())
        {
            totalday = 91 - eslapsedday;
        }
        else if (HasHalfYearReward())
        {
            totalday = 181 - eslapsedday;
        }

        return totalday;
    }
}
