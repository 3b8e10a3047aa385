/*
 * Holds one day's learning statistics and draws them as two lists of bars. LearnProgressData keeps
 * counts, a date and a day index. Its ratio helpers return 0 instead of dividing by zero, and its
 * Desc label is looked up from the day index. LearnProgressUI clears the existing bars, then adds
 * an accuracy bar and a known-words bar for each day, scaling the known-words bars against the day
 * with the largest BaseNumber. Separate setters fill the summary labels and show "--" for negative
 * input.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LearnProgressData
{
    private int bookId;
	public int BookId
	{
		get { return bookId; }
		set { bookId = value; }
	}

	/// <summary>
	/// Day offset; CalcDesc uses it to index daystring.
	/// </summary>
	private int dayIndex;
	public int DayIndex
	{
		get { return dayIndex; }
		set { dayIndex = value; }
	}


    /// <summary>
    /// Localization keys for day labels, indexed by DayIndex; the eight entries cover indices 0 to
    /// 7.
    /// </summary>
    public static string[] daystring = 
    {
        "DAY_TIME_0",
        "DAY_TIME_1",
        "DAY_TIME_2",
        "DAY_TIME_3",
        "DAY_TIME_4",
        "DAY_TIME_5",
        "DAY_TIME_6",
        "DAY_TIME_7"
    };

    public string Desc { get; set; }

    public float Percent { get; set; }

    public int KnownNumber { get; set; }

    public int BaseNumber { get; set; }

    public int RightAnswer { get; set; }

    public int WrongAnswer { get; set; }

    public DateTime Date { get; set; }

    public int TotalMasterWord {get; set;}

    public int TotalWord { get; set; }

	/// <summary>
	/// Starts at 10 until it is set.
	/// </summary>
	private int totalInprogressWords = 10;
	public int TotalInprogressWords
	{
		get { return totalInprogressWords; }
		set { totalInprogressWords = value; }
	}
	
    public LearnProgressData()
    {
    }

    /// <summary>
    /// Percent is computed from the known and base counts as soon as they are set.
    /// </summary>
    public LearnProgressData(int number_, int basenumber, int rightnumber, int wrongnumber, int dayindex, DateTime date_, int totalmasterword, int taotalword,int inprogress)
    {
        KnownNumber = number_;
        BaseNumber = basenumber;
        DayIndex = dayindex;
        RightAnswer = rightnumber;
        WrongAnswer = wrongnumber;
        Date = date_;
        //percent
        Percent = GetKnwonPercent();
        TotalMasterWord = totalmasterword;
        TotalWord = taotalword;
		TotalInprogressWords = inprogress;
        CalcDesc();
    }

    /// <summary>
    /// Indices at or above MAX_LEARN_PROGRESS_SHOW_COUNT get an empty description.
    /// </summary>
    public void CalcDesc()
    {
        if (dayIndex < Constants.MAX_LEARN_PROGRESS_SHOW_COUNT)
        {
            Desc = LocalizationX.instance.Get(daystring[dayIndex]);
        }
        else
        {
            Desc = string.Empty;
        }
    }

    /// <summary>
    /// Right answers over all answers, e.g. 3 right and 1 wrong gives 0.75; no answers gives 0.
    /// </summary>
    public float GetAccurancy()
    {
        if (RightAnswer + WrongAnswer == 0)
        {
            return 0.0f;
        }
        return (float)RightAnswer / (float)(RightAnswer + WrongAnswer);
    }

    /// <summary>
    /// KnownNumber over BaseNumber, or 0 when BaseNumber is 0.
    /// </summary>
    public float GetKnwonPercent()
    {
        if (BaseNumber == 0)
        {
            return 0.0f;
        }
        return (float)KnownNumber / (float)BaseNumber;
    }

    /// <summary>
    /// Mastered words over the total, or 0 when TotalWord is 0.
    /// </summary>
    public float GetBookLearnPercent()
    {
		if (TotalWord == 0)
        {
            return 0.0f;
        }
		return (float)TotalMasterWord / (float)TotalWord;
    }
}

public class LearnProgressUI : WordDiagramUI
{
    public GameObject accurancyList;
    public GameObject okWordList;

    public UILabel accurancyLabel;
    public UILabel todayLearnLabel;
    public UILabel bookLearnLabel;
	public UILabel haveSeenLabel;

	System.Random random = new System.Random(DateTime.Now.Second);

	public float BarAnimTime = 2;

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
    }
    
    
    /// <summary>
    /// Clearing runs before the null check, so passing null empties both lists. CreateBar
    /// overwrites each entry's Percent, so after both loops Percent holds the known-words ratio.
    /// </summary>
    public void CreateProgressBarList(List<LearnProgressData> datalist)
    {
        DestroyBarList();

        if (datalist == null)
        {
            return;
        }

        UIGrid gridlayout = null;
           
        var large = GetLargestLearnedData(datalist);
        foreach (var data in datalist)
        {
            CreateBar(accurancyList, data);
        }

        // repositionNow makes the grid lay out the newly added children.
        gridlayout = accurancyList.GetComponent<UIGrid>();
        gridlayout.repositionNow = true;
        
        foreach(var data in datalist)
        {
            CreateBar(okWordList, data, large);
        }

        gridlayout = okWordList.GetComponent<UIGrid>();
        gridlayout.repositionNow = true;
    }

    /// <summary>
    /// Returns the entry with the largest BaseNumber, keeping the first one on ties, or null for an
    /// empty list.
    /// </summary>
    private LearnProgressData GetLargestLearnedData(List<LearnProgressData> datalist)
    {
        LearnProgressData result = null;
        foreach (var data in datalist)
        { 
            if(result == null)
            {
                result = data;
            }
            else if (result.BaseNumber < data.BaseNumber)
            {
                result = data;
            }
        }
        return result;
    }

    /// <summary>
    /// The parent decides the bar style and which ratio goes into Percent; a parent other than the
    /// two lists gets a bar with no data set.
    /// </summary>
    private void CreateBar(GameObject uiparent,  LearnProgressData progressData, LearnProgressData largestData = null)
    {
        GameObject barobject = UISystem.Instance.LoadUIPrefab("GameProgressBar", uiparent, "UIPrefabs/GameProgressBar");
        GameProgressBar bar = barobject.GetComponent<GameProgressBar>();

        if (uiparent.Equals(accurancyList))
        {
			ProgressBarStyle style = new ProgressBarStyle(UIProgressBar.FillDirection.RightToLeft, ProgressBarTextType.Percents, true, true, true);
            progressData.Percent = progressData.GetAccurancy();
            bar.SetProgressBar(progressData, style);
			bar.AnimTime = this.BarAnimTime;
        }
        else if(uiparent.Equals(okWordList))
        {
			ProgressBarStyle style = new ProgressBarStyle(UIProgressBar.FillDirection.LeftToRight, ProgressBarTextType.Ints, true, true, true);
            progressData.Percent = progressData.GetKnwonPercent();
            bar.SetProgressBar(progressData, style);
			bar.AnimTime = this.BarAnimTime;
            if (largestData != null && largestData.BaseNumber > 0)
            {
                // Scales bars relative to the largest day; example: base 30 against largest 60
                // gives half width. A largest BaseNumber of 0 leaves the default width.
                bar.SetWidthScale((float)progressData.BaseNumber / (float)largestData.BaseNumber);
            }
        }
    }

    /// <summary>
    /// Anything above minus epsilon, including 0, is shown as a rounded percent, e.g. 0.756 gives
    /// "76%"; negative values show "--".
    /// </summary>
    public void SetAccurancy(float percent)
    {
        if (percent > -Mathf.Epsilon)
        {
            accurancyLabel.text = Mathf.RoundToInt(percent * 100).ToString() + "%";
        }
        else
        {
            accurancyLabel.text = "--";
        }
    }

    /// <summary>
    /// Negative counts show "--".
    /// </summary>
    public void SetTodayLearnCount(int count)
    {
        if (count >= 0)
        {
            todayLearnLabel.text = count.ToString();
        }
        else
        {
            todayLearnLabel.text = "--";
        }
    }

    public void SetBookLearnPercent(float percent)
    {
        if (percent > -Mathf.Epsilon)
        {
            bookLearnLabel.text = Mathf.RoundToInt(percent * 100).ToString() + "%";
        }
        else
        {
            bookLearnLabel.text = "--";
        }
    }

	public void SetHaveSeenPercent(float percent)
	{
		if (percent > -Mathf.Epsilon)
		{
			haveSeenLabel.text = Mathf.RoundToInt(percent * 100).ToString() + "%";
		}
		else
		{
			haveSeenLabel.text = "--";
		}
	}

    /// <summary>
    /// Reads the child count first, then removes children from the last index down.
    /// </summary>
    public void DestroyBarList()
    {
        int count = accurancyList.transform.childCount;
        for (int i = count; i > 0; --i)
        {
            var barobject = accurancyList.transform.GetChild(i - 1).gameObject;
            UISystem.Instance.DestroyUIPrefab(barobject);
        }

        count = okWordList.transform.childCount;
        for (int i = count; i > 0; --i)
        {
            var barobject = okWordList.transform.GetChild(i - 1).gameObject;
            UISystem.Instance.DestroyUIPrefab(barobject);
        }
    }

    void Reset()
    {
        DestroyBarList();
    }
}
