/*
 * Builds and walks the day's study list for the active book and updates each word's review record
 * after an answer. GenerateLearningList mixes due review words with new words picked by the book's
 * select policy; ChooseNextWord moves mCurrentIndex through that list, GetCurrentQuestion fills
 * four answer options for the current word, and UpdateWordProgress scores the answer and sets the
 * next review date through CalcInterval. One shared instance keeps the list, index and answer mode
 * between these calls, so a list must be generated before a word is chosen, and a word chosen
 * before it is answered. Counts and records are read from and written to BookShelf's active book
 * progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WordScheduler
{
    /// <summary>
    /// Created on the first GetInstance call; every caller then shares the list, index and modes
    /// below.
    /// </summary>
    static WordScheduler mInstance;
    /// <summary>
    /// Index into mCurrentList of the word being asked; -1 after LevelReset so the first
    /// ChooseNextWord lands on 0.
    /// </summary>
    private int mCurrentIndex = -1;
    /// <summary>
    /// How ChooseNextWord moves on: LINEAR advances, REQUEUE removes the current word so the next
    /// one slides into its index, and REPEATLAST keeps the same word.
    /// </summary>
    private WordSelectMode mSelectMode;
    private List<Word> mCurrentList;
    /// <summary>
    /// Tracks the ask-then-answer order: ChooseNextWord sets WAITING_FOR_INPUT and
    /// UpdateWordProgress sets INPUT_ENTERED.
    /// </summary>
    private AnswerMode mAnswerMode = AnswerMode.WAITING_FOR_INPUT;
    /// <summary>
    /// Words answered during a battle, with at most one entry per WordId.
    /// </summary>
    private List<WordProgress> battleAnsweredWords = new List<WordProgress>();

    private enum WordSelectMode
    {
        LINEAR,
        REQUEUE,
        REPEATLAST
    }
    private enum AnswerMode
    {
        RESET,
        WAITING_FOR_INPUT,
        INPUT_ENTERED
    }
    public static WordScheduler GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new WordScheduler();
        }

        return mInstance;
    }
    public void AddAnsweredWord(WordProgress wp)
    {
        // An earlier entry for the same word is removed, so the latest answer moves to the end of
        // the list.
        WordProgress inList = battleAnsweredWords.Find(p => p.WordId == wp.WordId);
        if (inList != null)
        {
            battleAnsweredWords.Remove(inList);
        }

        battleAnsweredWords.Add(wp);
    }
    public void ClearAnsweredWords()
    {
        battleAnsweredWords.Clear();
    }
    public List<WordProgress> GetAnsweredWords()
    {
        // Returns the live list, so a caller's changes show up here too.
        return battleAnsweredWords;
    }
    void LevelReset()
    {
        mCurrentIndex = -1;
        mSelectMode = WordSelectMode.LINEAR;
        mAnswerMode = AnswerMode.RESET;
    }
    //get progress of one word
    public WordProgress GetWordProgress(int id)
    {
        return BookShelf.Instance.GetWordProgress(id);
    }

    public int GetTotalWordCount()
    {
        // Also writes the active book's current word count into TotalWord as a side effect.
        BookShelf.Instance.ActiveBookProcess.TotalWord = BookShelf.Instance.ActiveWords.words.Count;
        return BookShelf.Instance.ActiveBookProcess.TotalWord;
    }
    public int GetWIPCount()
    {
        return BookShelf.Instance.ActiveBookProcess.InProgress;
    }
    public int GetWIPCount2()
    {
        // Counts records whose EFactor differs from the default by more than 0.001.
        List<WordProgress> endlessWordRecords =
                    BookShelf.Instance.ActiveBookProcess.WordRecord.FindAll(
                    p => Mathf.Abs(p.EFactor - Constants.EFACTOR_DEFAULT) > 0.001f);

        if(endlessWordRecords == null)
        {
            return 0;
        }

        return endlessWordRecords.Count;
    }

    public int GetTodayProgress()
    {
        return BookShelf.Instance.ActiveBookProcess.TodayProgress;
    }
    public int CountWordsMastered()
    {
        return BookShelf.Instance.ActiveBookProcess.CountWordsMastered();
    }

    public int GetTodayWordCount()
    {
        return BookShelf.Instance.ActiveBookProcess.TodayWord;
    }
    public int GetTotalNewWordCount()
    {
        // Words in the book not yet mastered; the schedule panel shows this as words left.
        return GetTotalWordCount() - CountWordsMastered();
    }
    public List<Word> GetCurrentWordList()
    {
        return mCurrentList;
    }
    public Word GetCurrentWord()
    {
        if (IsSet() == false)
        {
            Debug.LogError("No word list previously generated. Generate list first.");
        }
        return mCurrentList[mCurrentIndex];
    }

    public bool HaveTodayWordsReached()
    {
        // True once today's learnt count, set by CalculateProgress, reaches the TodayWord target.
        if (GetTodayProgress() >= GetTodayWordCount())
        {
            return true;
        }
        return false;
    }

    public bool IsSet()
    {
        return (mCurrentList != null);
    }

    public bool IsWaitingForInput()
    {
        return mAnswerMode == AnswerMode.WAITING_FOR_INPUT;
    }

    public List<Word> GenerateLearningList()
    {
        return GenerateLearningList(BookShelf.Instance.ActiveBookProcess.SelectPolicy);
    }

    public List<Word> GenerateLearningList(EWordSelectPolicy selectpolicy)
    {
        BookProgress bookprogress = BookShelf.Instance.ActiveBookProcess;
        List<Word> bookwords = BookShelf.Instance.ActiveWords.words;

        // An existing list object is reused, so a reference taken earlier from GetCurrentWordList
        // sees the new contents.
        if (mCurrentList != null)
        {
            mCurrentList.Clear();
        }
        else
        {
            mCurrentList = new List<Word>();
        }

        // Sets the index back to -1, the select mode to LINEAR and the answer mode to RESET.
        LevelReset();

        //find words to review
        int reviewCount = Mathf.Min(
            (int)(bookprogress.TodayPlanWord * Constants.REVIEW_RATIO),
            bookprogress.WordRecord.Count);
        
        // The review quota is TodayPlanWord times REVIEW_RATIO, truncated, but never more than the
        // number of word records: a computed 40 with only 25 records gives 25. TakeReviewList
        // picks up to that many as of the server time.
        List<WordProgress> reviewList = bookprogress.TakeReviewList(ServerTime.GetNewTime().Now, reviewCount);

        //find new words
        List<Word> newWordList = bookprogress.TakeNewWordList(bookwords);
        // With no new words left and at most five reviews, the list is topped up from the other
        // TakeReviewList overload toward TodayPlanWord: a plan of 50 with 3 reviews asks for 47
        // more.
        if (newWordList.Count == 0 && reviewList.Count <= 5)
        {
            reviewList.AddRange(bookprogress.TakeReviewList(bookprogress.TodayPlanWord - reviewList.Count));
        }

        // The seed comes from the number of days since year 1 on the server clock, so the random
        // picks repeat through the same day for the same words and plan.
        uint epochDays = (uint)ServerTime.GetNewTime().Now.Subtract(new DateTime(1, 1, 1)).Days;
        System.Random rd = new System.Random((int)((epochDays * 971) % 65213));
        Debug.Log(string.Format("plan:{0} review:{1}", bookprogress.TodayPlanWord, reviewCount));

        //for now, I have such a assumption: TodayPlanWord changed once per day. If changed, 
        //that means the user wants more progress today, or he couldn't keep up with the schedule
        //gen a random seed by days difference in case of TodayPlanWord change
        int needCount = bookprogress.TodayPlanWord - reviewList.Count;

        // New words fill what the reviews leave of the plan: a plan of 50 with 12 reviews needs
        // 38.
        List<Word> newList = new List<Word>();
        if (selectpolicy == EWordSelectPolicy.Alphabetic)
        {
            Debug.Log("EWordSelectPolicy.Alphabetic");
            int takeCount = Math.Min(needCount, newWordList.Count);
            // Takes the first words in the order TakeNewWordList returned them.
            List<Word> alphalist = newWordList.GetRange(0, takeCount);
            newList.AddRange(alphalist);
        }
        else if (selectpolicy == EWordSelectPolicy.Random)
        {
            Debug.Log("EWordSelectPolicy.Random");
            Debug.Log(string.Format("{0} {1}",needCount,newWordList.Count));
            int takeCount = Math.Min(needCount, newWordList.Count);
            List<Word> randomlist = new List<Word>();
            for (int i = 0; i < takeCount; i++)
            {
                // Next's upper bound is exclusive, so every remaining word can be picked.
                // Picked words are removed so no word is taken twice.
                int ix = rd.Next(0, newWordList.Count);
                Word word = newWordList[ix];
                randomlist.Add(word);
                newWordList.Remove(word);
            }
            Debug.Log(newList.Count);
            newList.AddRange(randomlist);
        }
        //另外增加一个选择归类：困难单词复习模式  一组里面取得e-factor最低的前10个词（E-Factor <=2的）
        else if (selectpolicy == EWordSelectPolicy.HardReivew)
        {
            // Hard-review mode uses no new words and replaces the due reviews with the records
            // that have the lowest EFactor.
            newList.Clear();
            reviewList.Clear();
            Debug.Log("EWordSelectPolicy.HardReivew");
            //1. get progresses with e-factor at most 2
            List<WordProgress> progresses = GetHardReviewList();
            //2. if less than 10, get smallest efactors by order
            if (progresses.Count < 10)
            {
                // Tops the list up toward ten with the lowest-EFactor records, taken from all
                // records in ascending order.
                List<WordProgress> progresses1 = GetSmallestEfactorList(10 - progresses.Count);
                progresses.AddRange(progresses1);
            }
            reviewList.AddRange(progresses);
        }
        
        // Budgets that UpdateWordProgress counts down as new words and already-recorded words are
        // answered.
        bookprogress.TodayNewWord = needCount;
        bookprogress.TodayReviewWord = reviewCount;

        mCurrentList.AddRange(newList);

        Debug.Log(reviewList.Count);
        // Reviews are walked from the end and each one goes to the front, so they end up ahead of
        // the new words in their original order: new [N1, N2] with reviews [R1, R2] becomes [R1,
        // R2, N1, N2].
        for(int i = reviewList.Count; i>0; i--)
        {
            WordProgress progress = reviewList[i - 1];
            int maxIndex = Math.Max(0, mCurrentList.Count - 1);
            Word word = BookShelf.Instance.GetWord(progress.WordId);
            // Records whose word is not found on the shelf are skipped.
            if (word == null)
            {
                continue;
            }
            
            int insertIxDefault = 0;
            
            if (progress.HasBeenLearntToday())
            {
                // A word already learnt today goes to a random index from 0 up to but not
                // including maxIndex, instead of the front; with one or no words in the list that
                // index is 0.
                insertIxDefault = rd.Next(0, maxIndex);
            }
            
            mCurrentList.Insert(insertIxDefault, word);
        }

        return mCurrentList;
    }

    public List<WordProgress> GetHardReviewList()
    {
        Debug.Log("GetHardReviewList");
        // Records with EFactor at most 2, allowing a small float margin, kept in record order.
        List<WordProgress> progresses = BookShelf.Instance.ActiveBookProcess.WordRecord.FindAll(p =>
                        p.EFactor <= 2.00001f);
        
        // Keeps at most the first 50 of them.
        int length = Mathf.Min(50, progresses.Count);
        List<WordProgress> smallprogresses = progresses.Take(length).ToList();
        
        for (int i = 0; i < smallprogresses.Count; i++)
        {
            Debug.Log(smallprogresses[i].WordId);
        }
        return smallprogresses;
    }

    public List<WordProgress> GetSmallestEfactorList(int count)
    {
        IOrderedEnumerable<WordProgress> sortedprogresses = BookShelf.Instance.ActiveBookProcess.WordRecord.
                                    OrderBy(progress => progress.EFactor);
        
        // Each Count() runs the sort again; with no records an empty list comes back, and with
        // fewer records than count all of them come back.
        if(sortedprogresses.Count() == 0)
        {
            return new List<WordProgress>();
        }
        
        if (sortedprogresses.Count() < count)
        {
            return sortedprogresses.ToList();
        }
        
        return sortedprogresses.Take(count).ToList();
    }
    public List<Word> GetWordList(int id, int count)
    {
        List<Word> wordlist = new List<Word>();
        List<Word> bookwords = BookShelf.Instance.ActiveWords.words;
        // Reads count words from id onward; once id + i passes the end, index resets to 0 and the
        // word taken is bookwords[i]. So id 8 and count 5 in a 10-word book give words 8, 9, 2, 3,
        // 4.
        int index = id;
        for (int i = 0; i < count; i++)
        {
            if (index + i > bookwords.Count - 1)
            {
                index = 0;
            }
            wordlist.Add(bookwords[index + i]);
        }
        return wordlist;
    }

    public bool FinishedWordGroup()
    {
        List<WordProgress> wordrecords = BookShelf.Instance.ActiveBookProcess.WordRecord;

        // Compares dates only, so a review due at any time today counts as due.
        var q = from WordProgress w in wordrecords
                where w.NextReviewDate.Date.CompareTo(ServerTime.GetNewTime().Now.Date) <= 0
                select w;

        // True when no record is due today or earlier, which includes having no records at all.
        if (q.Count() == 0)
        {
            return true;
        }

        return false;
    }

    public int CalcTodayWord(int todayPlanWord, int inProgress)
    {
        // If progress is below 86% of the plan, the target shrinks by the shortfall: a plan of 100
        // gives a line of 86, so 50 in progress gives 50 + 100 - 86 = 64, while 90 in progress
        // keeps 100.
        int progressDividerLine = (int)(todayPlanWord * 0.86f);
        int todayWord = todayPlanWord;
        if (inProgress < progressDividerLine)
        {
            todayWord = inProgress + todayPlanWord - progressDividerLine;
        }

        return todayWord;
    }

    int CalcInterval(WordProgress record)
    {
        int interval = 0;
        // Records at progress 1 or 2 take fixed intervals from Constants.REPEAT_DAYS.
        if (record.Progress <= 2)
        {
            int index = record.Progress - 1;
            interval = Constants.REPEAT_DAYS[index];
        }
        else
        {
            // The last interval is capped at 90 days before it is used.
            if (record.LastInterval > 90)
            {
                record.LastInterval = Mathf.Min(record.LastInterval, 90);
            }
            // Finds the date this review was scheduled from; diff is the number of days since then
            // on the server clock.
            DateTime last = record.NextReviewDate.AddDays(-record.LastInterval);
            int diff = (int)ServerTime.GetNewTime().Now.Subtract(last).TotalDays;
            // interval is still 0 here, so this branch runs once at least a day has passed, and
            // the last response decides what share of any extra waiting time is added to the base.
            // With LastInterval 10, diff 14 and EFactor 2.5: Excellent gives 35, Good (10 + 2) ×
            // 2.5 = 30, Average (10 + 1) × 2.5 = 27, and Poor 25, since the integer 4 / 8 is 0.
            if (diff > interval)
            {
                switch (record.GetResponseFlag(ResponseHistory.ValueMask))
                {
                    case ResponseHistory.Excellent:
                        interval = (int)(diff * record.EFactor);
                        break;
                    case ResponseHistory.Good:
                        interval = (int)((record.LastInterval + (diff - record.LastInterval) / 2) * record.EFactor);
                        break;
                    case ResponseHistory.Average:
                        interval = (int)((record.LastInterval + (diff - record.LastInterval) / 4) * record.EFactor);
                        break;
                    case ResponseHistory.Poor:
                        interval = (int)((record.LastInterval + (diff - record.LastInterval) / 8) * record.EFactor);
                        break;
                }
            }
            else
            {
                interval = (int)(record.LastInterval * record.EFactor);
            }
            interval = Math.Min(interval, 90);
        }


        // Never below one day: a response flag that the switch above does not handle leaves
        // interval at 0 and returns 1.
        return Math.Max(1, interval);
    }

    public bool GetCurrentQuestionType()
    {
        //get progress
        int wordid = mCurrentList[mCurrentIndex].Id;
        WordProgress progress = BookShelf.Instance.GetWordProgress(wordid);
        //choicecombo : if odd, phonic, even,explain
        if (progress != null)
        {
            if (progress.Combo % 2 > 0)
            {
                //phonic
                return false;
            }
            return true;
        }
        // A word with no record yet is treated like an even combo.
        return true;
    }

    public Word GetCurrentQuestion()
    {
        DateTime dtTemp = DateTime.Now;
        long Ticks = dtTemp.Ticks;
        // Seeded from the device clock's ticks, unlike the per-day seed in GenerateLearningList.
        System.Random rd = new System.Random((int)(Ticks & 0xFFFFFFFF) | (int)(Ticks >> 32));
        Word word = mCurrentList[mCurrentIndex];

        // Four empty slots are created so the loop below can assign by index.
        word.OtherOptions = new List<string> { string.Empty, string.Empty, string.Empty, string.Empty };
        word.OtherWords = new List<string> { string.Empty, string.Empty, string.Empty, string.Empty };

        int currentGroup = word.Id;
        // Words are grouped by hundreds of Id modulo WORD_COUNT_RANGE; for example, a remainder of
        // 345 is group 3.
        currentGroup = (currentGroup % Constants.WORD_COUNT_RANGE) / 100;

        //add some words progression from learnt group
        int left = currentGroup + 1;

        left = Math.Min(BookShelf.Instance.GetBookWordCount(), left * 100);

        // Asks Utils.GenerateRandomArray for four values bounded by 300 and 400 for group 3, with
        // the upper bound capped by the book's word count; these values index the active word
        // list.
        List<int> answerIDList = Utils.GenerateRandomArray(currentGroup * 100, left, 4);

        //if the correct answer (wordid) is not included, then assume that we need to randomly remove one
        //of the 4 words and place the correct answer in it's place
        bool addAnswer = true;
        WordProgress progress = BookShelf.Instance.ActiveBookProcess.WordRecord.Find(w => w.WordId == word.Id);

        for (int i = 0; i < 4; i++)
        {

            int newid = answerIDList[i];
            if (BookShelf.Instance.ActiveWords.words[newid].Id == word.Id)
            {
                addAnswer = false;
            }
            word.OtherOptions[i] = BookShelf.Instance.ActiveWords.words[newid].Definition;
            word.OtherWords[i] = BookShelf.Instance.ActiveWords.words[newid].Vocab;
        }

        if (addAnswer == true)
        {
            // If the correct word was not drawn, it overwrites a random one of the four slots.
            int answerindex = rd.Next(0, 4);
            word.OtherOptions[answerindex] = word.Definition;
            word.OtherWords[answerindex] = word.Vocab;
        }

        // x is the percent chance that slot 3's definition is replaced by the NOTHING_ANSWER_RIGHT
        // text. BatteleLevel 3 gives 20, so y, which runs from 0 to 99, falls below it one time in
        // five; no record, or level 1, gives 0.
        int x = progress != null ? (progress.BatteleLevel - 1) * 10 : 0;
        int y = UnityEngine.Random.Range(0, 100);
        if (y < x)
        {
            word.OtherOptions[3] = LocalizationX.instance.Get("NOTHING_ANSWER_RIGHT");
        }

        return word;
    }

    public List<Word> LoadTodayFinishedWords()
    {
        List<Word> todayfinishedwords = new List<Word>();
        //find progress of last 20 "Learnt Today" words
        IOrderedEnumerable<WordProgress> progressquery = from w in BookShelf.Instance.ActiveBookProcess.WordRecord
                                                         where w.LastUpdate.Date.CompareTo(ServerTime.GetNewTime().Now.Date) == 0
                                                             && w.HasBeenLearntToday()
                                                         orderby w.LastUpdate descending
                                                         select w;

        // Keeps the 20 most recently updated of today's learnt words.
        IEnumerable<WordProgress> finishedWords = progressquery.Take(20);

        foreach (WordProgress wordp in finishedWords)
        {
            Word word = BookShelf.Instance.ActiveWords.GetWordById(wordp.WordId);
            todayfinishedwords.Add(word);
        }

        return todayfinishedwords;
    }

    private void CheckDailyProgress()
    {
    }

    public void ChooseNextWord()
    {
        // These checks only log; the method carries on either way.
        if (mAnswerMode == AnswerMode.WAITING_FOR_INPUT)
        {
            Debug.LogError("trying to get next question without having answered previous one...");
        }

        if (mCurrentList == null)
        {
            Debug.LogError("You must generate the word battle list somewhere first before choosing a word...");
        }

        if (mSelectMode == WordSelectMode.REPEATLAST)
        {
            Debug.Log("**** ChooseNextWord: repeating last word");
        }
        else
        {
            // REQUEUE drops the current word, so the next word moves into the same index without
            // an increment.
            if (mSelectMode == WordSelectMode.REQUEUE)
            {
                mCurrentList.RemoveAt(mCurrentIndex);
            }
            else
            {
                mCurrentIndex++;
            }

            // Past the end of the list, the index is picked at random by a generator seeded from
            // the device clock.
            if (mCurrentIndex >= mCurrentList.Count)
            {
                DateTime dtTemp = DateTime.Now;
                long ticks = dtTemp.Ticks;
                System.Random rd = new System.Random((int)(ticks & 0xFFFFFFFF) | (int)(ticks >> 32));
                mCurrentIndex = rd.Next(0, mCurrentList.Count - 1);
            }
        }

        // A repeat or requeue request applies to a single move only.
        mSelectMode = WordSelectMode.LINEAR;
        mAnswerMode = AnswerMode.WAITING_FOR_INPUT;

        Debug.Log(string.Format("**** ChooseNextWord: next word up:  {0} index {1}", mCurrentList[mCurrentIndex].Vocab, mCurrentIndex));
    }

    void RequeueWord(WordProgress record, int index = -1)
    {
    }

    bool CheckForReschedule(WordProgress record, SelectResult response, ScreenState gameMode)
    {

        bool retval = true;

        // A timeout in the timed QuickAnswer and CrazyAnswer modes asks ChooseNextWord to repeat
        // the word.
        if (response == SelectResult.Timeout)
        {
            if (gameMode == ScreenState.QuickAnswer || gameMode == ScreenState.CrazyAnswer)
                mSelectMode = WordSelectMode.REPEATLAST;
        }

        // When flag 512 is set, the word is not rescheduled, and false tells UpdateWordProgress to
        // skip CalcInterval.
        if (record.IsResponseFlagSet(512))
        {
            //in game word
            RequeueWord(record, -1);
            retval = false;
        }
        else
        {
            switch (record.GetResponseFlag(ResponseHistory.ValueMask))
            {
                case ResponseHistory.Excellent:
                case ResponseHistory.Good:
                    // Flag 4096 lets Progress rise at most once while the flag stays set.
                    if (!record.IsResponseFlagSet(4096))
                    {
                        record.Progress += 1;
                        record.SetResponseFlag(4096);
                    }
                    break;
                case ResponseHistory.Average:
                    if (!record.IsResponseFlagSet(4096))
                    {
                        record.Progress += 1;
                        record.SetResponseFlag(4096);
                    }
                    // An Average answer on a fresh word, or one that follows a Wrong or Poor
                    // answer that set flag 1024, is requeued instead of rescheduled; flag 1024 is
                    // cleared once it is used.
                    if (record.IsFreshWord())
                    {
                        RequeueWord(record, 30);
                        retval = false;
                    }
                    else if (record.IsResponseFlagSet(1024))
                    {
                        RequeueWord(record, 30);
                        retval = false;
                        record.ClearResponseFlag(1024);
                    }
                    break;
                case ResponseHistory.Wrong:
                case ResponseHistory.Poor:
                    // Wrong and Poor answers are requeued and set flag 1024 for the next Average
                    // answer.
                    RequeueWord(record, 10);
                    retval = false;
                    record.SetResponseFlag(1024);

                    break;
                default:
                    Debug.LogError("CheckForReschedule: Response value mask was either not set properly or else still needs to be handled.");
                    break;
            }
        }

        return retval;
    }

    public WordProgress UpdateWordProgress(
        SelectResult isRight, ScreenState gameMode = ScreenState.Question,
        Utils.GeneralStringDelegate updatecallback = null)
    {
        // Needs a chosen current word; switching the answer mode to INPUT_ENTERED lets
        // ChooseNextWord move on without logging an error.
        int wordId = mCurrentList[mCurrentIndex].Id;
        BookProgress bookprogress = BookShelf.Instance.ActiveBookProcess;

        mAnswerMode = AnswerMode.INPUT_ENTERED;

        Debug.Log(string.Format("called UpdateWordProgress: result {0} mode {1}", isRight, gameMode));

        if (bookprogress != null)
        {
            WordProgress wordprogress = bookprogress.WordRecord.Find(w => w.WordId == wordId);

            // On a word's first answer a new record is added and counts against TodayNewWord;
            // later answers count against TodayReviewWord. Neither budget goes below zero.
            if (wordprogress == null)
            {
                wordprogress = new WordProgress();
                wordprogress.BookProgressId = BookShelf.Instance.LoadActiveBookId();
                wordprogress.PlayerId = GameManager.GetInstance().CurrentPlayer.PlayerId;
                wordprogress.WordId = wordId;

                bookprogress.WordRecord.Add(wordprogress);

                bookprogress.LastWordId = wordId;

                if (bookprogress.TodayNewWord > 0)
                {
                    bookprogress.TodayNewWord -= 1;
                    CheckDailyProgress();
                }

                Debug.Log(string.Format("Last Word ID: {0}", wordId));
            }
            else if (bookprogress.TodayReviewWord > 0)
            {
                bookprogress.TodayReviewWord -= 1;
                CheckDailyProgress();
            }

            if (gameMode == ScreenState.CrazyAnswer || gameMode == ScreenState.QuickAnswer)
            {
                // A timeout in the timed modes returns before the record is scored or rescheduled.
                if (isRight == SelectResult.Timeout)
                {
                    return wordprogress;
                }
            }

            wordprogress.Update(isRight);
            wordprogress.LastUpdate = ServerTime.GetNewTime().Now;
            wordprogress.AddExp(isRight);

            // CheckForReschedule and CalcInterval read the record after Update has run, and
            // CheckForReschedule may raise Progress first, so this order matters; only a true
            // result sets a new review date, LastInterval days after the server time.
            if (CheckForReschedule(wordprogress, isRight, gameMode))
            {
                int interval = CalcInterval(wordprogress);
                wordprogress.LastInterval = interval;
                wordprogress.NextReviewDate = ServerTime.GetNewTime().Now.AddDays(interval);

                Debug.Log(string.Format("Next Review Interval: {0}", interval));
            }

            WordAnalyst.Instance.Update(isRight);

            if (updatecallback != null)
            {
                updatecallback(wordprogress);
            }
            return wordprogress;
        }

        return null;
    }

    public void CalculateProgress()
    {
        BookProgress book = BookShelf.Instance.ActiveBookProcess;

        // Today's progress is the count of records updated on today's server date that report
        // being learnt today; HaveTodayWordsReached compares it with TodayWord.
        book.TodayProgress = (
            from w in book.WordRecord
            where w.LastUpdate.Date.CompareTo(ServerTime.GetNewTime().Now.Date) == 0
                && w.HasBeenLearntToday()
            select w
            ).Count();
    }
}
