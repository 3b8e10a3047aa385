/*
 * Holds the catalogue of word books, loads each book's word list from a Resources text asset on
 * demand and caches it, and tracks which books the current player has unlocked and which one is
 * active. The active book id is kept in PlayerPrefs and falls back to 0 whenever the stored id is
 * not unlocked, so most lookups pass through LoadActiveBookId. Per-book progress objects are kept
 * one per book id and saved to PlayerPrefs under a key ending in that id. Daily learn statistics
 * are serialized into the active progress's CurrentAnalytics string and re-indexed by day when
 * read.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Newtonsoft.Json;

public class BookShelf
{
    /// <summary>
    /// Cache of parsed word lists keyed by book id, filled by GetBook so each book's text asset is
    /// parsed once.
    /// </summary>
    private Dictionary<int, WordContainer> bookShelf = new Dictionary<int, WordContainer>();

    /// <summary>
    /// Catalogue of books keyed by BookId, filled in the constructor.
    /// </summary>
    private Dictionary<int, BookInfo> bookInfos = new Dictionary<int, BookInfo>();

    #region learn progress
    /// <summary>
    /// Last list returned by the active-book loaders; IsWordActived(int) reads this field directly,
    /// so one of them must have run first.
    /// </summary>
    private WordContainer activeWords;

    private const string LEARN_PROGRESS_LOCAL_KEY = "Learnprogress_DataList";

    /// <summary>
    /// Progress of the active book; SaveLearnProgress and GetLearnProgress read its
    /// CurrentAnalytics, and the ActiveBookProcess getter refreshes it.
    /// </summary>
    private BookProgress activeBookProcess;

    /// <summary>
    /// Holds at most one progress per book id, which AddBookProcess enforces.
    /// </summary>
    private List<BookProgress> allBookProcess = new List<BookProgress>();
    
    #endregion

    #region construct and properties

    /// <summary>
    /// Registers eight books with ids 0 to 7 and localized titles; Dictionary.Add throws if an id
    /// repeats.
    /// </summary>
    public BookShelf()
    {
        AddBookInfo(new BookInfo(0, 0, LocalizationX.instance.Get("BOOK_OFFICE"), 4156));
        AddBookInfo(new BookInfo(1, 300, LocalizationX.instance.Get("BOOK_CET4"), 3405));
        AddBookInfo(new BookInfo(2, 300, LocalizationX.instance.Get("BOOK_CET6"), 1286));
        AddBookInfo(new BookInfo(3, 300, LocalizationX.instance.Get("BOOK_MASTER"), 5432));
        AddBookInfo(new BookInfo(4, 500, LocalizationX.instance.Get("BOOK_IELTS"), 3842));
        AddBookInfo(new BookInfo(5, 500, LocalizationX.instance.Get("BOOK_TOEFL"), 4845));
        AddBookInfo(new BookInfo(6, 50, LocalizationX.instance.Get("BOOK_NCEE"), 3748));
        AddBookInfo(new BookInfo(7, 500, LocalizationX.instance.Get("BOOK_GRE"), 6211));
    }

    private void AddBookInfo(BookInfo info)
    {
        bookInfos.Add(info.BookId, info);
    }

    /// <summary>
    /// Each read re-resolves the active book id and goes through the cache, so a change to the
    /// stored id takes effect on the next access.
    /// </summary>
    public WordContainer ActiveWords
    {
        get 
        {
            activeWords = LoadActiveBook();
            return activeWords;
        }
    }

    /// <summary>
    /// Looks up the progress for the current active id; when none is in memory it tries
    /// PlayerPrefs, whose success path assigns the field through the setter, and it can still
    /// return null if nothing was saved.
    /// </summary>
    public BookProgress ActiveBookProcess
    {
        get 
        {
            int bid = LoadActiveBookId();
            activeBookProcess = this.AllBookProcess.Find(b=>b.BookId == bid);
            if (activeBookProcess == null)
            {
                LoadLocalBookProgress();
            }
            return activeBookProcess;
        }

        // Any progress with the same BookId is replaced before this one becomes active.
        set
        {
            AddBookProcess(value);
            activeBookProcess = value;
        }
    }

    public List<BookProgress> AllBookProcess
    {
        get { return allBookProcess; }
        set { allBookProcess = value; }
    }

    static BookShelf mInstance;
    /// <summary>
    /// Created lazily on first access; the constructor needs LocalizationX.instance to exist.
    /// </summary>
    public static BookShelf Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new BookShelf();
            }
            return mInstance; 
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public BookInfo GetBookInfo(int bookid)
    {
        BookInfo info = null;
        if(bookInfos.TryGetValue(bookid, out info) == false)
        {
            return null;
        }
        return info;
    }

    public IEnumerable<BookInfo> IterateBookInfo()
    {
        foreach(var info in bookInfos)
        {
            yield return info.Value;
        }

    }

    /// <summary>
    /// Returns the internal dictionary itself, so changes made by callers alter the catalogue.
    /// </summary>
    public Dictionary<int, BookInfo> GetBookList()
    {
        return bookInfos;
    }
    #endregion

    #region books
    /// <summary>
    /// Parses a comma-separated id list; empty pieces are skipped, so "1,3," gives [1, 3] and an
    /// empty string gives an empty array, while a non-numeric piece makes int.Parse throw.
    /// </summary>
    public static int[] GetBookIds(string sbookids)
    {
        char[] delimiter = { ',' };
        string[] sids = sbookids.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
        int[] bids = new int[sids.Length];
        for (int i = 0; i < bids.Length; ++i)
        {
            bids[i] = int.Parse(sids[i]);
        }
        return bids;
    }


    /// <summary>
    /// Writes each id followed by a comma, e.g. (1, 3) gives "1,3,"; GetBookIds accepts the
    /// trailing comma.
    /// </summary>
    public static string ToBookIds(params int[] ids)
    {
        string sids = string.Empty;
        foreach (var id in ids)
        {
            sids += id + ",";
        }
        return sids;
    }

    /// <summary>
    /// Loads the asset named "word" plus the id, e.g. id 3 loads "word3"; it does not add to the
    /// cache, GetBook does.
    /// </summary>
    private WordContainer LoadBook(int id)
    {
        WordContainer newContainer = null;
        if (bookShelf.TryGetValue(id, out newContainer))
        {
            return newContainer;
        }

        string filename = "word";
        filename += id.ToString();
        Debug.Log("LoadBook: " + filename);
        TextAsset textAsset = Resources.Load(filename) as TextAsset;
        newContainer = WordContainer.LoadFromText(textAsset.text);
        Debug.Log("LoadBook success");
        return newContainer;
    }

    /// <summary>
    /// Loads on first request and stores the result, so later calls reuse the same container.
    /// </summary>
    public WordContainer GetBook(int id)
    {
        WordContainer newContainer = null;
        if (bookShelf.TryGetValue(id, out newContainer) == false)
        {
            newContainer = LoadBook(id);
            //cache
            bookShelf.Add(id, newContainer);
        }
        return newContainer;
    }

    /// <summary>
    /// Also records the book as the cached active list that IsWordActived(int) reads.
    /// </summary>
    public WordContainer LoadActiveBook(int bid)
    {
        activeWords = GetBook(bid);

        return activeWords;
    }

    public WordContainer LoadActiveBook()
    {
        int id = LoadActiveBookId();
        activeWords = LoadActiveBook(id);
        return activeWords;
    }
    #endregion

    #region unlockedbooks
    /// <summary>
    /// Without a current player this returns a one-element array holding 0.
    /// </summary>
    public int[] LoadUnlockedBookIds()
    {
        if (GameManager.GetInstance().CurrentPlayer != null)
        {
            return GetBookIds(GameManager.GetInstance().CurrentPlayer.UnlockedBookIds);
        }
        else
        {
            return new int[1];
        }

    }

    /// <summary>
    /// Merges the given ids with the stored ones (Union drops duplicates) and writes them back,
    /// e.g. stored "0,2," plus 2 and 5 gives "0,2,5,"; it needs a current player.
    /// </summary>
    public void SaveUnlockedBookIds(params int[] ids)
    {
        int[] bookids = LoadUnlockedBookIds();
        int[] unionIds = bookids.Union(ids).ToArray();
        string sids = ToBookIds(unionIds);
        GameManager.GetInstance().CurrentPlayer.UnlockedBookIds = sids;
    }

    /// <summary>
    /// False whenever there is no current player.
    /// </summary>
    public bool IsBookUnlocked(int bookid)
    {
        if (GameManager.GetInstance().CurrentPlayer != null)
        {
            var ids = GetBookIds(GameManager.GetInstance().CurrentPlayer.UnlockedBookIds);
            foreach (var id in ids)
            {
                if (id == bookid)
                {
                    return true;
                }
            }
        }

        return false;

    }
    #endregion

    #region Learn Progress
    /// <summary>
    /// Orders entries by ascending DayIndex, so day 0 comes first.
    /// </summary>
    private static int CompareLearnProgress(LearnProgressData a, LearnProgressData b)
    {
        if (a.DayIndex < b.DayIndex)
        {
            return -1;
        }
        else if (a.DayIndex > b.DayIndex)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Merges one day's statistics into the active book's stored list and saves it. An entry with
    /// the same DayIndex is replaced, except when that entry is day 0 and at least a full day has
    /// passed since its date: then every stored entry is shifted by the elapsed days, the new data
    /// is added, and today's counters in WordAnalyst are reset.
    /// </summary>
    public void SaveLearnProgress(LearnProgressData data)
    {
        List<LearnProgressData> datalist = GetLearnProgress();
        if (datalist != null)
        {
            Debug.Log("insert data");
            var updateData = datalist.Find(p=>p.DayIndex == data.DayIndex);
            if (updateData != null)
            {
                if (updateData.DayIndex == 0)
                {
                    Debug.Log("detected data 0");
                    //calculate delta day
                    System.DateTime dtNow = ServerTime.GetNewTime().Now;
                    // Example: stored days 0, 1, 2 with a day-0 date two days ago give deltay 2,
                    // so they become 2, 3, 4 and the new entry takes day 0.
                    int deltay = dtNow.Subtract(updateData.Date).Days;
                    if (deltay > 0)
                    {
                        Debug.Log("resturct data new day");
                        //need restruct
                        for (int i = 0; i < datalist.Count; ++i)
                        {
                            datalist[i].DayIndex = datalist[i].DayIndex + deltay;
                        }
                        datalist.Add(data);
                        WordAnalyst.Instance.RightAnswerCount = data.RightAnswer;
                        WordAnalyst.Instance.WrongAnswerCount = data.WrongAnswer;
                        WordAnalyst.Instance.TodayNewLearnCount = 0;
                        // This trims by list position, before the sort below.
                        if (datalist.Count > Constants.MAX_LEARN_PROGRESS_COUNT)
                        {
                            datalist.RemoveRange(Constants.MAX_LEARN_PROGRESS_COUNT, datalist.Count - Constants.MAX_LEARN_PROGRESS_COUNT);
                        }
                    }
                    else
                    {
                        datalist.Remove(updateData);
                        updateData = null;
                        datalist.Add(data);
                    }
                }
                else
                {
                    datalist.Remove(updateData);
                    updateData = null;
                    datalist.Add(data);
                }
            }
            else
            {
                Debug.Log("first add data except 0");
                datalist.Add(data);
            }
        }
        else
        {
            //first time
            Debug.Log("create data 0");
            datalist = new List<LearnProgressData>();
            datalist.Add(data);
        }
        // Sorting keeps the stored list in ascending DayIndex, so trimming from the end in
        // GetLearnProgress drops the highest indices.
        datalist.Sort(CompareLearnProgress);
        StringBuilder stringBuilder = new StringBuilder(Utils.ObjectToString(datalist));
        // Without an active progress the serialized list is not kept; SaveLocalBookProgress then
        // saves whatever progress exists for the active id.
        if (activeBookProcess != null)
        {
            activeBookProcess.CurrentAnalytics = stringBuilder.ToString();
        }
        SaveLocalBookProgress();
        return;
    }

    /// <summary>
    /// Rebuilds the day list from the active progress, returning null when there is no progress, no
    /// stored text or nothing deserializes. Entries dated before a fixed cutoff are dropped,
    /// indices shift when the day-0 entry is from an earlier date, the list is trimmed to
    /// MAX_LEARN_PROGRESS_COUNT, entries whose index reaches that count are removed, and
    /// descriptions are recomputed. The shift only changes this copy; nothing is written back here.
    /// </summary>
    public List<LearnProgressData> GetLearnProgress()
    {
        if (activeBookProcess == null || activeBookProcess.CurrentAnalytics == string.Empty)
        {
            return null;
        }

        LearnProgressData[] data = Utils.DeserializeArray<LearnProgressData>(activeBookProcess.CurrentAnalytics);
        if (data == null)
        {
            return null;
        }
        List<LearnProgressData> datalist = new List<LearnProgressData>();
        datalist.AddRange(data.ToList<LearnProgressData>());

        DateTime releaseDate = new DateTime(2015, 5, 24, 3, 00,0);
        // Runs backwards so that removing an item does not skip the next one.
        for (int i = datalist.Count; i > 0; i--)
        {
            var it = datalist[i - 1];
            var ts = releaseDate.Subtract(it.Date);
            if (ts.TotalSeconds > 0)
            {
                datalist.Remove(it);
            }
        }

        //start to restruct
        var dataZero = datalist.Find(p=>p.DayIndex == 0);
        if (dataZero != null)
        {
            System.DateTime dtNow = ServerTime.GetNewTime().Now.Date;
            // Compares calendar dates, e.g. a day-0 entry from yesterday evening gives 1 even if
            // fewer than 24 hours have passed.
            int deltay = dtNow.Subtract(dataZero.Date.Date).Days;
            if (deltay > 0)
            {
                //need restruct
                for (int i = 0; i < datalist.Count; ++i)
                {
                    datalist[i].DayIndex = datalist[i].DayIndex + deltay;
                }
            }
        }

        if (datalist.Count > Constants.MAX_LEARN_PROGRESS_COUNT)
        {
            datalist.RemoveRange(Constants.MAX_LEARN_PROGRESS_COUNT, datalist.Count - Constants.MAX_LEARN_PROGRESS_COUNT);
        }

        for (int i = datalist.Count; i > 0; i--)
        {
            var it = datalist[i - 1];
            if (it.DayIndex > (Constants.MAX_LEARN_PROGRESS_COUNT - 1))
            {
                datalist.Remove(it);
            }

            it.CalcDesc();
        }

        return datalist;
    }

    /// <summary>
    /// Returns the day-0 entry only when its date is today's server date, otherwise null.
    /// </summary>
    public LearnProgressData GetTodayLearnProgress()
    {
        var data = GetLearnProgress();
        if (data != null)
        {
            var temp = data.Find(p=>p.DayIndex == 0);

            if (temp != null)
            {
                DateTime dtCur = ServerTime.GetNewTime().Now.Date;
                if (dtCur.CompareTo(temp.Date.Date) == 0)
                {
                    return temp;
                }
            }
        }

        return null;
    }
    #endregion

    #region active books
    /// <summary>
    /// Stored and saved at once, with no unlock check; LoadActiveBookId applies that check when
    /// reading.
    /// </summary>
    public void SaveActiveBookId(int ids)
    {
        PlayerPrefs.SetInt("ActiveBookId", ids);
        PlayerPrefs.Save();
        return;
    }

    /// <summary>
    /// Returns 0 when nothing is stored, and also when the stored id is not unlocked for the
    /// current player.
    /// </summary>
    public int LoadActiveBookId()
    {
        int id = PlayerPrefs.GetInt("ActiveBookId", 0);
        if (IsBookUnlocked(id))
        {
            return id;
        }
        return 0;
    }
    #endregion

    #region words

    /// <summary>
    /// Only bookid -1, meaning the active book, is handled; any other value gives null.
    /// </summary>
    public Word GetWord(int wordid, int bookid = -1)
    {
        if(bookid == -1)
        {
            return ActiveWords.GetWordById(wordid);
        }

        return null;
    }

    /// <summary>
    /// Searches the active progress's word records; any bookid other than -1 gives null.
    /// </summary>
    public WordProgress GetWordProgress(int wordid, int bookid = -1)
    {
        if (bookid == -1)
        {
            return ActiveBookProcess.WordRecord.Find(w => w.WordId == wordid);
        }

        return null;
    }

    /// <summary>
    /// Returns -1 for any bookid other than -1.
    /// </summary>
    public int GetBookWordCount(int bookid = -1)
    {
        if(bookid == -1)
        {
            return ActiveWords.words.Count;
        }

        return -1;
    }

    /// <summary>
    /// Keeps one record per WordId in the active progress by removing the old one before appending
    /// the new one; returns true in every case.
    /// </summary>
    public bool ReplaceWordRecord(WordProgress record, int bookid = -1)
    {
        if (bookid == -1)
        {
            var oldrecord = GetWordProgress(record.WordId);
            if (oldrecord != null)
            {
                ActiveBookProcess.WordRecord.Remove(oldrecord);
            }
             ActiveBookProcess.WordRecord.Add(record);
            
        }
        return true;
    }

    /// <summary>
    /// True when the word's BookId equals the active book id.
    /// </summary>
    public bool IsWordActived(Word word)
    {
        var bookid = LoadActiveBookId();
        return (bookid == word.BookId);
    }

    public bool IsWordActived(int wordid)
    {
        var word = this.activeWords.words.Find(w => w.Id == wordid);
        if (word == null)
        {
            return false;
        }

        return IsWordActived(word);

    }
    #endregion

    #region bookprocess

    /// <summary>
    /// Returns null when no progress for the id is in memory.
    /// </summary>
    public BookProgress GetBookProcess(int id)
    {
        var retVal =  this.allBookProcess.Find(b => b.BookId == id);
        return retVal;
    }

    /// <summary>
    /// Replacing removes the old entry and appends the new one, which moves it to the end of the
    /// list.
    /// </summary>
    public void AddBookProcess(BookProgress newprocess)
    {
        var oldprocess = this.allBookProcess.Find(b => b.BookId == newprocess.BookId);

        if (oldprocess == null)
        {
            this.allBookProcess.Add(newprocess);
        }
        else 
        {
            this.allBookProcess.Remove(oldprocess);
            this.allBookProcess.Add(newprocess);
        }
    }



    #endregion

    #region saveload
    /// <summary>
    /// Loads the active book's saved progress and, on success, makes it the active progress.
    /// </summary>
    public bool LoadLocalBookProgress()
    {
        int id = LoadActiveBookId();
        bool ret = LoadLocalBookProgress(id);
        if (ret)
        {
            ActiveBookProcess = GetBookProcess(id);
        }

        return ret;
    }

    /// <summary>
    /// Returns false when nothing is stored under this book's key; otherwise deserializes the
    /// progress and adds or replaces it in memory.
    /// </summary>
    public bool LoadLocalBookProgress(int bookid)
    {
        string sprocess = PlayerPrefs.GetString(LEARN_PROGRESS_LOCAL_KEY + "_" + bookid, string.Empty);
        if (sprocess == string.Empty)
        {
            return false;
        }
        AddBookProcess(Utils.DeserializeObject<BookProgress>(sprocess));
        return true;
    }

    public bool SaveLocalBookProgress()
    {
        int id = LoadActiveBookId();
        return SaveLocalBookProgress(id);
    }

    /// <summary>
    /// Returns false when the book has no progress in memory; otherwise serializes it and saves
    /// PlayerPrefs.
    /// </summary>
    public bool SaveLocalBookProgress(int bookid)
    {
        BookProgress process = GetBookProcess(bookid);
        if (process == null)
        {
            return false;
        }
        PlayerPrefs.SetString(LEARN_PROGRESS_LOCAL_KEY + "_" + bookid, Utils.ObjectToString(process));
        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Builds fresh progress for a player and book. Total words come from the book, which also
    /// becomes the cached active list; the end date is 200 days after server now, the daily plan is
    /// 50, and today's word count comes from WordScheduler.
    /// </summary>
    public BookProgress CreateNewProcess(Player player, int bookid)
    {
        var process = new BookProgress();
        process.PlayerId = player.PlayerId;
        process.BookId = bookid;
        process.TotalWord = Instance.LoadActiveBook(bookid).words.Count;
        process.EndDate = ServerTime.GetNewTime().Now.AddDays(200);
        process.ActuralEndDate = ServerTime.GetNewTime().Now;
        process.LastUpdate = ServerTime.GetNewTime().Now;
        process.TodayPlanWord = 50;
        process.TodayWord = WordScheduler.GetInstance().CalcTodayWord(process.TodayPlanWord, process.InProgress);
        return process;
    }

    /// <summary>
    /// A date on or after today implies a year on or after this year, so nothing happens when
    /// LastUpdate falls on today or later. Only an earlier date resets the daily counters,
    /// recomputes TodayWord and clears WordAnalyst.
    /// </summary>
    public void ResetDailyProgress(BookProgress bookprocess)
    {
        if (bookprocess.LastUpdate.Year.CompareTo(ServerTime.GetNewTime().Now.Year) >= 0 &&
            bookprocess.LastUpdate.Date.CompareTo(ServerTime.GetNewTime().Now.Date) >= 0)
        {
        }
        else
        {
            bookprocess.ResetDailyProgress();
            bookprocess.TodayWord = WordScheduler.GetInstance().CalcTodayWord(bookprocess.TodayPlanWord, bookprocess.InProgress);
            WordAnalyst.Instance.Clear();
        }
    }
    #endregion

    #region uploadtime

    /// <summary>
    /// Returns the first positive PlayerId found in the book's word records, or 0.
    /// </summary>
    public int GetBookPlayerId(BookProgress book)
    {
        foreach(var w in book.WordRecord)
        {
            if(w.PlayerId > 0)
            {
                return w.PlayerId;
            }
        }
        return 0;
    }

    /// <summary>
    /// Records an upload time per player and active book, and needs an active progress. It returns
    /// true when it stores a new time: on the first call, when the stored text cannot be parsed, or
    /// when the times differ by at least a whole day. TimeSpan.Days truncates, so 23 hours later
    /// gives 0 and returns false.
    /// </summary>
    public bool CheckAndSaveUploadBookTime(int playerid, DateTime datetime)
    {
        string sdatetime = string.Empty;
        int id = activeBookProcess.BookId;
        string key = "LastUploadBookTime_" + playerid + "_" + id;

        sdatetime = PlayerPrefs.GetString(key, sdatetime);
        if (sdatetime == string.Empty)
        {
            Debug.Log("the first time save upload time");
            PlayerPrefs.SetString(key, datetime.ToString());
            return true;
        }

        DateTime olddatetime = new DateTime();
        if (DateTime.TryParse(sdatetime, out olddatetime) == false)
        {
            Debug.Log("suck! parse upload time");
            PlayerPrefs.SetString(key, datetime.ToString());
            return true;
        }

        if (datetime.Subtract(olddatetime).Days == 0)
        {
            Debug.Log("same day, do not save");
            return false;
        }

        Debug.Log("new day, save upload time");
        PlayerPrefs.SetString(key, datetime.ToString());
        return true;
    }

    #endregion
}
