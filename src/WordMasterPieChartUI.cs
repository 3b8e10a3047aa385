/*
 * Shows a four-slice pie of the active book's words. Mastered comes from the last learn progress
 * record's totals, in progress from the scheduler's WIP count, hard from word records with EFactor
 * at most about 2, and unknown is the remainder. Every share is divided by that last record's
 * TotalWord, set as slices 0 to 3 in that order and printed as a rounded percent. With no records
 * a tip is shown and the labels are cleared except the book name.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordMasterPieChartUI : WordDiagramUI 
{
    public UILabel masterLabel;
    public UILabel unknownLabel;
    public UILabel hardLabel;
    public UILabel inprogcessLabel;
    public UILabel bookLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    #region UI
    public override void RefreshUI()
    {
        base.RefreshUI();

        PieChart PieChartScript = this.gameObject.GetComponentInChildren<PieChart>();
        PieChartScript.Reset();

        List<LearnProgressData> recordList = BookShelf.Instance.GetLearnProgress();
        if (recordList == null || recordList.Count == 0)
        {
            GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_LEARN_DATA"), null, null, GameLoadingPopup.ButtonStyle.OK);
            Reset();
            return;
        }

        // The 2.00001 bound keeps a stored factor a hair above 2 counted as hard.
        List<WordProgress> hardProgress = BookShelf.Instance.ActiveBookProcess.WordRecord.FindAll(p => p.EFactor <= 2.00001f);
        int totalHard = 0;
        if (hardProgress != null)
        {
            totalHard = hardProgress.Count;
        }

        LearnProgressData lastprogress = recordList[recordList.Count - 1];

        float masterPer = (float)lastprogress.TotalMasterWord / lastprogress.TotalWord;
        float hardPer = (float)totalHard / lastprogress.TotalWord;
        float inprogressPer = (float)WordScheduler.GetInstance().GetWIPCount2() / lastprogress.TotalWord;
        // Unknown is what the other shares leave: 0.4 mastered, 0.3 in progress and 0.1 hard leave
        // 0.2, and when they sum past 1 it is floored at 0.
        float unknowPer = 1 - masterPer - inprogressPer - hardPer;
        unknowPer = Mathf.Max(0, unknowPer);
        Debug.Log(string.Format("{0}  {1}  {2}  {3}",masterPer,hardPer,unknowPer,inprogressPer));
        PieChartScript.SetPercent(0, masterPer);
        PieChartScript.SetPercent(1, inprogressPer);
        PieChartScript.SetPercent(2, hardPer);
        PieChartScript.SetPercent(3, unknowPer);
        masterLabel.text = Mathf.RoundToInt(masterPer * 100).ToString() + "%";
        hardLabel.text = Mathf.RoundToInt(hardPer * 100).ToString() + "%";
        inprogcessLabel.text = Mathf.RoundToInt(inprogressPer * 100).ToString() + "%";
        unknownLabel.text = Mathf.RoundToInt(unknowPer * 100).ToString() + "%";
        bookLabel.text = BookShelf.Instance.GetBookInfo(BookShelf.Instance.ActiveBookProcess.BookId).Name;
    }

    /// <summary>
    /// Clears the percent labels but still fills the book name.
    /// </summary>
    void Reset()
    {
        masterLabel.text = string.Empty;
        hardLabel.text = string.Empty;
        inprogcessLabel.text = string.Empty;
        unknownLabel.text = string.Empty;
        bookLabel.text = BookShelf.Instance.GetBookInfo(BookShelf.Instance.ActiveBookProcess.BookId).Name;
    }
    #endregion
}
