/*
 * Keeps daily task completion as a bit history in one long, with bit 0 for latestDailyTaskDate and
 * bit k for k days before it. SaveDailyTaskFlag(DateTime) moves the history to a new day and marks
 * it, readers see only the low 31 bits, and the count of marked days falls to 0 on a new month or
 * once the span from the first marked day passes 31 days, which makes a save for that date clear
 * the history first.
 */
using UnityEngine;
using System;
using System.Linq;

public partial class Player
{
    private DateTime latestDailyTaskDate = new DateTime(2015, 4, 1);
    public DateTime LatestDailyTaskDate
    {
        get { return latestDailyTaskDate; }
        set { latestDailyTaskDate = value; }
    }

    private long dailyTaskFlagSerial;
    public long DailyTaskFlagSerial
    {
        // Masking with long.MaxValue keeps the sign bit clear on both read and write, so a left
        // shift that reaches bit 63 is dropped.
        get { return dailyTaskFlagSerial & long.MaxValue; }
        set { dailyTaskFlagSerial = value & long.MaxValue; }
    }

    public void SaveDailyTaskFlag(DateTime curdate)
    {
        if (GetDailyTaskIndexByDate(curdate) == 0)
        {
            DailyTaskFlagSerial = 0;
        }

        int days = curdate.Date.Subtract(latestDailyTaskDate.Date).Days;
        days = Math.Min(64 - 1, days);
        if (days >= 0)
        {
            // Example: latest day 10 with history 101 and curdate day 12 shifts by 2 to 10101; the
            // same day only sets bit 0, and an earlier day leaves history and date unchanged.
            DailyTaskFlagSerial = (DailyTaskFlagSerial << days | 1L);
            latestDailyTaskDate = curdate;
        }
    }

    public void SaveDailyTaskFlag(int daysbefore, bool iscompleted)
    {
        if (iscompleted)
        {
            DailyTaskFlagSerial |= (1L << daysbefore);
        }
        else
        {
            DailyTaskFlagSerial &= ~(1L << daysbefore);
        }
    }

    private ulong DailyFlagSerialInternal()
    {
        // DAILYMASK is int.MaxValue, so only bits 0 to 30, the latest 31 days, are visible to the
        // readers below.
        return (ulong)(DailyTaskFlagSerial & (long)DAILYMASK);
    }

    public bool IsDailyTaskComplete(DateTime datetime)
    {
        int daysbefore = latestDailyTaskDate.Date.Subtract(datetime.Date).Days;
        return IsDailyTaskComplete(daysbefore);
    }

    public bool IsDailyTaskComplete(int index)
    {
        if (index < 0 || index >= 64)
        {
            return false;
        }

        return (((long)DailyFlagSerialInternal() & (1L << index)) != 0);
    }

    public bool IsOverflowDailySerial(int days)
    {
        // DAILYMASK resolves to the ulong overload, whose set-bit count is 31, so this is true
        // once days exceeds 31.
        return (days > GetCompleteDaysInDailySerial(DAILYMASK));
    }

    public int GetDailyTaskIndexByDate(DateTime curdate)
    {
        int index = GetCompleteDaysInDailySerial(curdate);
        return index;
    }

    public int DaysNowFromFirstDailyDate(DateTime curdate)
    {
        DateTime firstdate = GetFirstDailyDate();
        int days = curdate.Date.Subtract(firstdate.Date).Days;
        return days + 1;
    }

    public DateTime GetFirstDailyDate()
    {
        int completedays = GetDaysInDailySerial();
        // The first day is the day of the highest set bit: history 10101 with latest day 12 gives
        // 5 days and first day 8.
        var date = latestDailyTaskDate.Date.AddDays(-completedays + 1);

        return date;
    }

    public int GetDaysInDailySerial()
    {
        var value = DailyFlagSerialInternal();
        return GetDaysInDailySerial(value);
    }

    public int GetDaysInDailySerial(ulong userial)
    {
        if (userial == 0)
        {
            return 0;
        }

        int bit = 0;
        // Shifts left until the top bit is set; 64 minus the shift count is the bit length, so 101
        // needs 61 shifts and returns 3.
        while ((long)userial > 0)
        {
            userial <<= 1;
            bit += 1;
        }

        return 64 - bit;
    }

    public int GetCompleteDaysInDailySerial(DateTime curdate)
    {
        if (IsNewMonth(curdate))
        {
            return 0;
        }

        int days = DaysNowFromFirstDailyDate(curdate);
        if (IsOverflowDailySerial(days))
        {
            return 0;
        }

        var value = DailyFlagSerialInternal();
        var result = GetCompleteDaysInDailySerial(value);
        return result;
    }

    private int GetCompleteDaysInDailySerial(ulong userial)
    {
        int days = 0;
        while (userial > 0)
        {
            if ((userial & 1) == 1)
            {
                days += 1;
            }

            userial = userial >> 1;
        }

        return days;
    }

    private bool IsNewMonth(DateTime curdate)
    {
        if (curdate.Date.Year > latestDailyTaskDate.Year)
        {
            return true;
        }else if (curdate.Date.Month > latestDailyTaskDate.Date.Month)
        {
            return true;
        }

        return false;
    }

    public bool HaveReceivedDailyTaskReward(DateTime datetime)
    {
        return (datetime.Date.Equals(latestDailyTaskDate.Date));
    }

    public int GetNeedCoinRefreshFreind()
    {
        //玩家等级*玩家等级+1000
        return Level * Level + 1000;
    }
}
