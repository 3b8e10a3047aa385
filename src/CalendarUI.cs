/*
 * Builds a month grid of 42 day items under dayGrid, 7 Monday-first columns by 6 rows, starting on
 * the Monday on or before the month's first day and dimming cells outside the month. CreateDays
 * must run before any lookup: it stores curDate, which GetIndexByDateTime uses to turn dates into
 * cell indices. Each item's name is its zero-padded index, so FindDayTemplate can rebuild the name
 * and the table's alphabetic sort keeps grid order.
 */
using UnityEngine;
using System;

public class CalendarUI : MonoBehaviour 
{
    private const int COL_WEEK = 7;
    private const int ROW_DAY = 6;

    /// <summary>
    /// 42 cells always fit a month: at most 6 leading days plus 31 days is 37.
    /// </summary>
    private const int SHOW_DAYS = COL_WEEK * ROW_DAY;

    public GameObject dayGrid;

    /// <summary>
    /// Month most recently passed to CreateDays; date-to-index lookups are measured from its first
    /// day.
    /// </summary>
    private DateTime curDate = new DateTime(1,1,1);

    void Start () 
    {
	    
	}
	
	void Update () 
    {

	}

    public void CreateDays(DateTime datetime)
    {
        // Removes the previous month's items before the 42 new ones are created.
        DestoryDayItems();

        curDate = datetime;

        int curMonthDays = DateTime.DaysInMonth(datetime.Year, datetime.Month);

        DateTime firstDayOfCurMonth = new DateTime(datetime.Year, datetime.Month, 1);
        int firstDayOfGrid = GetColumnByDate(firstDayOfCurMonth);//跨度7天的表格中第一天是一周的第几天
        int curDay = firstDayOfGrid + (curDate.Date - firstDayOfCurMonth.Date).Days;//当前天在表格中的位置
        // Index of the month's last day. If day 1 falls on a Sunday (column 6) in a 31-day month,
        // cells 6 to 36 are in the month and cells 0 to 5 and 37 to 41 are dimmed.
        int lastDayOfGrid = firstDayOfGrid + curMonthDays - 1;

        //虽说是四十二天的内容，但真正显示的时间是根据当前月来决定的。

        DateTime datetimeItem = firstDayOfCurMonth.Date.AddDays(-(firstDayOfGrid));//当前显示月第一天所在一周的第一天是几号。
        for (int i = 0; i < SHOW_DAYS; ++i)
        {
            SignUpDayTemplate dateObj = CreateDayItem(datetimeItem, i);
            // Cells before day 1 or after the last day belong to neighbouring months.
            if (i < firstDayOfGrid || i > lastDayOfGrid)
            {
                dateObj.SetAlpha(0.5f);
            }
            datetimeItem = datetimeItem.Date.AddDays(1);
        }

        UITable table = dayGrid.GetComponent<UITable>();
        // Alphabetic sorting orders children by names "000" to "041", so the layout follows index
        // order.
        table.sorting = UITable.Sorting.Alphabetic;
        table.repositionNow = true;
    }

    private SignUpDayTemplate CreateDayItem(DateTime datetime, int index)
    {
        // Index 7 becomes the child name "007"; FindDayTemplate builds the same name from an
        // index.
        GameObject obj = UISystem.Instance.LoadUIPrefab(string.Format("{0:000}",index), dayGrid, "UIPrefabs/SignUpDayTemplate");
        SignUpDayTemplate dateObj = obj.GetComponent<SignUpDayTemplate>();
        dateObj.SetDate(datetime);
        dateObj.SetIndex(index);
        return dateObj;
    }

    private void DestoryDayItems()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(dayGrid.transform);
    }

    /// <summary>
    /// 按天数查询表格中的日期项。参数耙存在的，要手动检查
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public SignUpDayTemplate FindDayTemplate(int index)
    {
        // The index must name an existing child of a built grid, as the summary says. The caller
        // checks this.
        GameObject obj = dayGrid.transform.FindChild(string.Format("{0:000}", index)).gameObject;
        SignUpDayTemplate dateObj = obj.GetComponent<SignUpDayTemplate>();
        return dateObj;
    }

    /// <summary>
    /// 按DateTime查询表格中的日期项。参数耙存在的，要手动检查
    /// </summary>
    /// <param name="curdate"></param>
    /// <returns></returns>
    public SignUpDayTemplate FindDayTemplate(DateTime curdate)
    {
        int index = GetIndexByDateTime(curdate);
        SignUpDayTemplate dateObj = FindDayTemplate(index);
        return dateObj;
    }

    /// <summary>
    /// Adds the column of curDate's first day to the date's day offset from it. If day 1 falls on a
    /// Wednesday (column 2), the 10th maps to 2 + 9 = 11. Dates outside the grid give values below
    /// 0 or above 41 without any check.
    /// </summary>
    public int GetIndexByDateTime(DateTime datetime)
    {
        DateTime firstDayOfCurMonth = new DateTime(curDate.Year, curDate.Month, 1);
        int firstDayOfGrid = GetColumnByDate(firstDayOfCurMonth);//跨度7天的表格中第一天是一周的第几天
        int curDay = firstDayOfGrid + (datetime.Date - firstDayOfCurMonth.Date).Days;//当前天在表格中的位置

        return curDay;
    }

    public void SetDaySign(DateTime datetime, string atlasFullPath, string spriteName)
    {
        int index = GetIndexByDateTime(datetime);
        // Dates outside the 42 cells are ignored. The int overload below has no such check.
        if(index < 0 || index >= SHOW_DAYS)
        {
            return;
        }
        SetDaySign(index, atlasFullPath, spriteName);
    }

    public void SetDaySign(int index, string atlasFullPath, string spriteName)
    {
        SignUpDayTemplate dateObj = FindDayTemplate(index);
        dateObj.SetSignIcon(atlasFullPath, spriteName);
    }

    /// <summary>
    /// 返回DateTime的星期中，在表格的编号
    /// </summary>
    /// <param name="datetime"></param>
    /// <returns>0 开始 </returns>
    private int GetColumnByDate(DateTime datetime)
    {
        if (datetime.DayOfWeek == DayOfWeek.Monday)//2015/3/16 是星期一
        {
            return 0;
        }
        if (datetime.DayOfWeek == DayOfWeek.Tuesday)
        {
            return 1;
        }
        if (datetime.DayOfWeek == DayOfWeek.Wednesday)
        {
            return 2;
        }
        if (datetime.DayOfWeek == DayOfWeek.Thursday)
        {
            return 3;
        }
        if (datetime.DayOfWeek == DayOfWeek.Friday)
        {
            return 4;
        }
        if (datetime.DayOfWeek == DayOfWeek.Saturday)
        {
            return 5;
        }
        if (datetime.DayOfWeek == DayOfWeek.Sunday)
        {
            return 6;
        }
        return -1;
    }

    /// <summary>
    /// Logs each field of myDT as read through myCal, one Debug.Log line per field.
    /// </summary>
    public static void DisplayValues(System.Globalization.Calendar myCal, System.DateTime myDT)
    {
        Debug.Log(string.Format("   Era:          {0}",myCal.GetEra(myDT)));
        Debug.Log(string.Format("   Year:         {0}",myCal.GetYear(myDT)));
        Debug.Log(string.Format("   Month:        {0}",myCal.GetMonth(myDT)));
        Debug.Log(string.Format("   DayOfYear:    {0}",myCal.GetDayOfYear(myDT)));
        Debug.Log(string.Format("   DayOfMonth:   {0}",myCal.GetDayOfMonth(myDT)));
        Debug.Log(string.Format("   DayOfWeek:    {0}",myCal.GetDayOfWeek(myDT)));
        Debug.Log(string.Format("   Hour:         {0}",myCal.GetHour(myDT)));
        Debug.Log(string.Format("   Minute:       {0}",myCal.GetMinute(myDT)));
        Debug.Log(string.Format("   Second:       {0}",myCal.GetSecond(myDT)));
        Debug.Log(string.Format("   Milliseconds: {0}",myCal.GetMilliseconds(myDT)));
    }
}
