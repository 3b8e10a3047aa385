/*
 * Keeps answer counters in one lazily created shared instance: running right and wrong totals, a
 * right and wrong pair for the current single-word fight, and a new-word count. LoadAnalysisData
 * seeds the running totals from today's progress record. Update adds one answer at a time to the
 * counters its switch picks. Clear and ResetSingleFightAnswer zero separate subsets, so neither
 * touches the other's counters.
 */
using UnityEngine;
using System.Collections.Generic;

//单词统计器
public class WordAnalyst
{
    static WordAnalyst mInstance = null;
    public static WordAnalyst Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new WordAnalyst();
            }
            return mInstance;
        }
    }


    int rightAnswerCount;
    public int RightAnswerCount
    {
        set { rightAnswerCount = value; }
        get { return rightAnswerCount; }
    }
    int wrongAnswerCount;
    public int WrongAnswerCount
    {
        set { wrongAnswerCount = value; }
        get { return wrongAnswerCount; }
    }
    int todayNewLearnCount;
    public int TodayNewLearnCount
    {
        get { return todayNewLearnCount; }
        set { todayNewLearnCount = value; }
    }
    int singleFightRightCount;
    public int SingleFightRightCount
    {
        get { return singleFightRightCount; }
        set { singleFightRightCount = value; }
    }

    int singleFightWrongCount;
    public int SingleFightWrongCount
    {
        get { return singleFightWrongCount; }
        set { singleFightWrongCount = value; }
    }

    int longestDailyStreak_good;
    int longestDailyStreak_bad;

    /// <summary>
    /// Leaves the single-fight pair untouched.
    /// </summary>
    public void Clear()
    {
        wrongAnswerCount = 0;
        rightAnswerCount = 0;
        todayNewLearnCount = 0;
    }

    //从今天的学习进度中导入统计数据
    public void LoadAnalysisData()
    {
        List<LearnProgressData> progresslist = BookShelf.Instance.GetLearnProgress();
        // With no progress list at all the counters keep their values; only a list lacking today's
        // record clears them.
        if (progresslist == null)
        {
            return;
        }

        // DayIndex 0 is today's record; the new-word count is not taken from it.
        LearnProgressData pro = progresslist.Find(p => p.DayIndex == 0);
        if (pro == null)
        {
            Clear();
        }
        else
        {
            wrongAnswerCount = pro.WrongAnswer;
            rightAnswerCount = pro.RightAnswer;
        }

    }


    public void Update(SelectResult response)
    {
        switch (response)
        {
            case SelectResult.Excellent:
                {
                    rightAnswerCount++;
                    singleFightRightCount++;
                    break;
                }
            case SelectResult.Right:
                {
                    rightAnswerCount++;
                    singleFightRightCount++;
                    break;
                }
            case SelectResult.Wrong:
                {
                    wrongAnswerCount++;
                    singleFightWrongCount++;
                    break;
                }
            // Help requests and timeouts count as wrong in the running total but leave the fight
            // accuracy alone.
            case SelectResult.AskHelp:
            case SelectResult.Timeout:
                {
                    wrongAnswerCount++;
                    break;
                }
        }
    }
    public void ResetSingleFightAnswer()
    {
        singleFightRightCount = 0;
        singleFightWrongCount = 0;
    }

    //获得单词模式下的准确率
    public float GetSingleFightAcc()
    {
        // No fight answers yet gives 0 instead of dividing by zero; 3 right and 1 wrong gives
        // 0.75.
        if (singleFightWrongCount + singleFightRightCount == 0)
        {
            return 0;
        }
        return (float)singleFightRightCount / (float)(singleFightWrongCount + singleFightRightCount);
    }
}
