/*
 * Draws a per-day histogram of in-progress and mastered word shares for the active book on a child
 * HistogramUI, both scaled by the scheduler's current WIP count. RefreshUI walks the learn
 * progress records in order and adds blocks per day, then re-sorts the histogram. A frame later it
 * moves the today flag next to today's block; with no records a tip is shown and only the book
 * name is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WordMasterHistogramUI : WordDiagramUI 
{
    public UILabel bookLabel;
    public UILabel wordLearnLabel;
    public UILabel todayFlagLabel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public override void RefreshUI()
    {
        base.RefreshUI();

        wordLearnLabel.text = WordScheduler.GetInstance().GetWIPCount2().ToString();
        HistogramUI HistogramScript = this.gameObject.GetComponentInChildren<HistogramUI>();
        HistogramScript.Reset();

        List<LearnProgressData> recordList = BookShelf.Instance.GetLearnProgress();
        if (recordList == null || recordList.Count == 0)
        {
            GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_LEARN_DATA"), null, null, GameLoadingPopup.ButtonStyle.OK);
            Reset();
            return;
        }

        LearnProgressData firstprogress = recordList[0];
        LearnProgressData lastprogress = recordList[0];

        //生成数据
        int all = WordScheduler.GetInstance().GetWIPCount2();
        // Floored at 1 so the shares below never divide by zero.
        all = Mathf.Max(1, all);
        int deltaDayIndex;
        int dayIndex = 0;
        float masterPer =  0;
        float inprogressPer = 0;
        HistogramBlocker todayblocker = null;
        for (int i = 0; i < recordList.Count; i++)
        {
            LearnProgressData lp = recordList[i];
            deltaDayIndex = lp.DayIndex - firstprogress.DayIndex;
            int cnt = 0;
            // Each record adds one block per day of gap to the record before, using that earlier
            // record's counts; DayIndex 1, 2, 4 give one block with the first record's values,
            // then two with the second's. A record with no gap adds one block only if its DayIndex
            // is 0, and so does the first record, which is compared with itself.
            do
            {
                //有时会出现断签问题，进度数据会错误，所以这里要判断加上deltaDayIndex > 0
                if (lp.DayIndex == 0 || deltaDayIndex > 0)
                {
                    // Mastered share is floored at 0.05, so 3 of 200 words (0.015) still shows as
                    // 0.05.
                    masterPer = Mathf.Max(0.05f, (float)firstprogress.TotalMasterWord / all);
                    inprogressPer = (float)firstprogress.TotalInprogressWords / all;
                    dayIndex++;
                    Debug.Log(string.Format("master:{0} inprogress:{1}", masterPer, inprogressPer));
                    HistogramBlocker blocker = HistogramScript.CreateBlock(dayIndex, new float[] { inprogressPer, masterPer });
                    switch (dayIndex)
                    {
                        case 6:
                        case 12:
                        case 24:
                        case 30:
                            // Bars 6, 12, 24 and 30 are captioned with the current record's
                            // in-progress count, not the earlier record's used for the bar.
                            blocker.SetDesc(lp.TotalInprogressWords.ToString());
                            break;
                    }
                    if (lp.DayIndex == 0)
                    {
                        todayblocker = blocker;
                    }
                    cnt++;
                }
            } while (cnt < deltaDayIndex);
            firstprogress = lp;
        }
        HistogramScript.ResortHistogram();

        StartCoroutine(SetTodayLabelYield(todayblocker));


        Debug.Log(BookShelf.Instance.ActiveBookProcess.BookId + " " + BookShelf.Instance.GetBookInfo(BookShelf.Instance.ActiveBookProcess.BookId).Name);
        bookLabel.text = BookShelf.Instance.GetBookInfo(BookShelf.Instance.ActiveBookProcess.BookId).Name;
    }

    IEnumerator SetTodayLabelYield(HistogramBlocker todayblocker)
    {
        // Waits one frame before reading the block's world position; the flag then sits 20 units
        // right of it in this panel's space, keeping its own height.
        yield return null;
        //如果Today的进度条不为空，那么记录时间刷新文本
        if (todayblocker != null)
        {
            Debug.Log(todayblocker.transform.localPosition);
            Debug.Log(todayblocker.transform.position);
            Vector3 localpos = transform.InverseTransformPoint(todayblocker.transform.position);
            todayFlagLabel.gameObject.transform.localPosition = new Vector3(localpos.x + 20, todayFlagLabel.transform.localPosition.y, 0);
        }
    }

    void Reset()
    {
        bookLabel.text = BookShelf.Instance.GetBookInfo(BookShelf.Instance.ActiveBookProcess.BookId).Name;
    }
}
