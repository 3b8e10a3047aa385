/*
 * Tracks one player's study state for one book: counts of words in progress and done, a daily
 * plan, and a list of per-word progress records. The daily counters are rebuilt by
 * ResetDailyProgress, which also resets each word's own daily state. The query methods read the
 * same word list to pick due reviews, count mastered words, and find words not yet studied. Clone
 * returns a copy for independent editing, though the word records inside it are shared.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Random = System.Random;

[Serializable]
public class BookProgress : NetSystem.NetRecord
{
	private int id;
	private int bookId;
	private int playerId;
	private int totalWord = 0;
	private int inProgress = 0;
	private int done = 0;
	private int todayPlanWord = 0;
	private int todayWord = 0;
    private int todayNewWord = 0;
    private int todayReviewWord = 0;
    private int todayProgress = 0;
    private int lastWordId = 0;
	/// <summary>
	/// lastUpdate starts at local time, while the three dates below start at UTC.
	/// </summary>
	private DateTime lastUpdate = DateTime.Now;
	private DateTime startDate = DateTime.UtcNow;
	private DateTime endDate = DateTime.UtcNow;
	private DateTime acturalEndDate = DateTime.UtcNow;
	private List<WordProgress> wordRecord = new List<WordProgress>();
    private EWordSelectPolicy selectPolicy;
    private string currentAnalytics = string.Empty;

    public BookProgress()
	{

	}

    /// <summary>
    /// 复制一份当前数据
    /// </summary>
    /// <returns></returns>
    public BookProgress Clone()
    {
        // Each property is copied through its setter; a new field must be added here too or clones
        // will lose it.
        BookProgress bp = new BookProgress();
        bp.ActuralEndDate = this.ActuralEndDate;
        bp.BookId = this.BookId;
        bp.PlayerId = this.playerId;
        bp.CurrentAnalytics = this.CurrentAnalytics;
        bp.Done = this.Done;
        bp.EndDate = this.EndDate;
        bp.Id = this.Id;
        bp.InProgress = this.InProgress;
        bp.LastUpdate = this.LastUpdate;
        bp.LastWordId = this.LastWordId;
        bp.SelectPolicy = this.SelectPolicy;
        bp.StartDate = this.StartDate;
        bp.TodayNewWord = this.TodayNewWord;
        bp.TodayPlanWord = this.TodayPlanWord;
        bp.TodayProgress = this.TodayProgress;
        bp.TodayReviewWord = this.TodayReviewWord;
        bp.TodayWord = this.TodayWord;
        bp.TotalWord = this.TotalWord;
        // The new list holds the same WordProgress objects, so changing a word in the clone also
        // changes it in the original.
        bp.WordRecord.AddRange( this.wordRecord );

        return bp;
    }

	public int Id
	{
		get { return id; }
		set { id = value; }
	}

	public int BookId
	{
		get { return bookId; }
		set { bookId = value; }
	}

	/// <summary>
	/// A unique key to identify the record row.
	/// </summary>
	/// <returns></returns>
	public string GetRowKey()
	{
		// The book id is zero-padded to eight digits, so book 42 gives "book00000042".
		return string.Format("book{0:D8}", bookId); 
	}

    public int PlayerId {
        get { return playerId; }
        set { playerId = value; }
    }

    public int TotalWord {
        get { return totalWord; }
        set { totalWord = value; }
    }

	public int InProgress
	{
		get { return inProgress; }
		set { inProgress = value; }
	}

	public int Done
	{
		get { return done; }
		set { done = value; }
	}

	public int TodayPlanWord
	{
		get { return todayPlanWord; }
		set { todayPlanWord = value; }
	}

	public int TodayWord
	{
		get { return todayWord; }
		set { todayWord = value; }
	}

	public int TodayNewWord
	{
		get { return todayNewWord; }
		set { todayNewWord = value; }
	}

	public int TodayReviewWord
	{
		get { return todayReviewWord; }
		set { todayReviewWord = value; }
	}

	public int TodayProgress
	{
		get { return todayProgress; }
		set { todayProgress = value; }
	}

	public int LastWordId
    {
        get { return lastWordId; }
        set { lastWordId = value; }
    }

	public DateTime LastUpdate
	{
		get { return lastUpdate; }
		set { lastUpdate = value; }
	}

	public DateTime StartDate
    {
        get { return startDate; }
        set { startDate = value; }
    }

	public DateTime EndDate
	{
		get { return endDate; }
		set { endDate = value; }
	}

	public DateTime ActuralEndDate
	{
		get { return acturalEndDate; }
		set { acturalEndDate = value; }
	}

	public List<WordProgress> WordRecord
	{
		get { return wordRecord; }
		set { wordRecord = value; }
	}

	public EWordSelectPolicy SelectPolicy
	{
		get { return selectPolicy; }
		set { selectPolicy = value; }
	}

	public string CurrentAnalytics
	{
		get { return currentAnalytics; }
		set { currentAnalytics = value; }
	}

	public void ResetDailyProgress() {
		// Every stored word record counts as in progress once the day is reset.
		inProgress = wordRecord.Count;
		todayProgress = 0;
		// The new-word quota is 14% of the daily plan, rounded up: a plan of 20 gives 2.8, so 3
		// new words.
		todayNewWord = (int)Math.Ceiling( (todayPlanWord * 0.14f ) );
		foreach( WordProgress wp in wordRecord )
		{
			wp.ResetDailyProgress();
		}
	}

	public int CountWordsMastered()
	{
		int ret = 0;
		foreach( WordProgress p in wordRecord )
		{
			// A word counts as mastered once its EFactor reaches the threshold.
			if( p.EFactor >= Constants.EFACTOR_MASTER_THRESHOLD )
			{
				++ret;
			}
		}
		return ret;
	}

	public List<WordProgress> TakeReviewList(DateTime timenow, int count)
	{
		IEnumerable<WordProgress> ret = null;
		// Only the calendar date is compared, so a word due later today is included; records with
		// WordId 0 are skipped, and the earliest due come first, up to count.
		ret = (from w in this.WordRecord orderby w.NextReviewDate 
                where (w.NextReviewDate.Date.CompareTo( timenow.Date ) <= 0) && (w.WordId != 0 )
				select w
				).Take(count);
		if (ret == null)
			return new List<WordProgress>();
		return ret.ToList();
	}

	/// <summary>
	/// Takes the words with the earliest review dates.
	/// </summary>
	/// <returns>The review list.</returns>
	/// <param name="count">Count.</param>
	public List<WordProgress> TakeReviewList(int count)
	{
		IEnumerable<WordProgress> ret = null;
		// Unlike the dated overload, this returns the earliest-scheduled words whether or not they
		// are due, and includes WordId 0.
		ret = (from w in this.WordRecord orderby w.NextReviewDate 
				select w
		      ).Take(count);
		return ret.ToList();
	}

	public List<Word> TakeNewWordList( List<Word> allwordlist )
	{
		Dictionary<int,WordProgress> progressTable = new Dictionary<int, WordProgress>();
		foreach( WordProgress w in wordRecord )
		{
			// If several records share a word id, the first one is kept.
			if( progressTable.ContainsKey( w.WordId ) )
			{
				// skip;
			}
			else
			{
				progressTable.Add( w.WordId, w );
			}
		}

		// A word is new when no progress record has its id; the result keeps the order of
		// allwordlist.
		List<Word> retlist = allwordlist.FindAll( p => {
				return !progressTable.ContainsKey( p.Id );
			});
		if( retlist == null )
		{
			return new List<Word>();
		}

		return retlist;
	}


}
