/*
 * Draws accuracy charts for the active book on a child LineChart. RefreshUI takes every learn
 * progress record's accuracy to find the highest, lowest and mean, and lays the records out as
 * points by day gap only to position the max and min labels. It then draws a polyline from the
 * word memory table's all and right record strings, starting at the average height. The average
 * label is placed at that start, and the average labels and book name are filled. With no records
 * a tip is shown and Reset clears the labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordLineChartUI : WordDiagramUI {
    public UILabel bookLabel;
    public UILabel maxLabel;
    public UILabel minLabel;
    public UILabel averageLabel;
    public UILabel averageTitleLabel;
    public int LineWidth = 20;
    public int BaseHeight = 100;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    /// <summary>
    /// Plain ratio: 3 right of 4 gives 0.75.
    /// </summary>
    public float GetAccurancy(int right,int all)
    {
        return (float)right / (float)all;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        LineChart LineChartScript = this.gameObject.GetComponentInChildren<LineChart>();
        LineChartScript.Reset();

        List<LearnProgressData> recordList = BookShelf.Instance.GetLearnProgress();
        if (recordList == null || recordList.Count == 0)
        {
            GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_LEARN_DATA"), null, null, GameLoadingPopup.ButtonStyle.OK);
            Reset();
            return;
        }
        //求最大，最小值，平均值
        int maxIndex = 0;
        int minIndex = 0;
        // Max starts at 0 and min at 1, and strict comparisons keep the earliest record on ties.
        // If every record scores 1, the min stays 1 at record 0.
        float maxAccurancy = 0;
        float averageAccurancy = 0;
        float minAccurancy = 1;
        for (int i = 0; i < recordList.Count; i++)
        {
            LearnProgressData lp = recordList[i];
            if (lp.GetAccurancy() > maxAccurancy)
            {
                maxIndex = i;
                maxAccurancy = lp.GetAccurancy();
            }
            if (lp.GetAccurancy() < minAccurancy)
            {
                minIndex = i;
                minAccurancy = lp.GetAccurancy();
            }
            averageAccurancy += lp.GetAccurancy();
        }
        // Mean over every record, e.g. 0.5, 0.7 and 0.9 average to 0.7.
        averageAccurancy /= recordList.Count;

        //生成数据
        LearnProgressData lastprogress = recordList[recordList.Count - 1];
        int deltaDayIndex;
        int dayIndex = -1;
        List<Vector2> VetexList = new List<Vector2>();
        // Walks from the last list entry back, so vertex k is record Count - 1 - k. The first
        // vertex sits at x 0, and each next one moves right by the DayIndex gap to the record
        // before, clamped at 0. DayIndex 5, 4, 2 read backwards give day slots 0, 1, 3, so x is 0,
        // 20, 60 with LineWidth 20.
        for (int i = recordList.Count; i > 0; i--)
        {
            LearnProgressData lp = recordList[i - 1];
            deltaDayIndex = lastprogress.DayIndex - lp.DayIndex;
            dayIndex = Mathf.Max(0, dayIndex + deltaDayIndex);
            // Height is accuracy relative to the best day: 0.6 against a max of 0.8 with
            // BaseHeight 100 gives 75.
            Vector2 point = new Vector2(dayIndex * LineWidth, BaseHeight * (lp.GetAccurancy() / maxAccurancy));
            VetexList.Add(point);
            lastprogress = lp;
        }

        // Maps the record indices found above onto the reversed vertex order: with 5 records, a
        // max at record 1 is vertex 3.
        maxIndex = VetexList.Count - maxIndex - 1;
        minIndex = VetexList.Count - minIndex - 1;
        Vector3 localpos;
        Vector3 worldpos;
        Vector2 limitPoint = VetexList[maxIndex];
        localpos = new Vector3(limitPoint.x, VetexList[maxIndex].y + 20, 0);
        worldpos = LineChartScript.GetDrawLine(0).TransformPoint(localpos);
        localpos = this.transform.InverseTransformPoint(worldpos);
        maxLabel.transform.localPosition = localpos;

        limitPoint = VetexList[minIndex];
        localpos = new Vector3(limitPoint.x, VetexList[minIndex].y - 20, 0);
        worldpos = LineChartScript.GetDrawLine(0).TransformPoint(localpos);
        localpos = this.transform.InverseTransformPoint(worldpos);
        minLabel.transform.localPosition = localpos;

        maxLabel.text = Mathf.RoundToInt(maxAccurancy * 100).ToString() + "%";
        minLabel.text = Mathf.RoundToInt(minAccurancy * 100).ToString() + "%";

        // The vertex list is reused: it now starts with the average point at x 0, so the first
        // record line runs from the average height to record 0.
        VetexList.Clear();

        //生成平均线
        Vector2 averagePoint = new Vector2(0, BaseHeight * (averageAccurancy / maxAccurancy));
        VetexList.Add(averagePoint);

        //生成每个单词数据的折现
        WordMemoryTable wordTable = GameManager.GetInstance().wmtInfo;

        int all = 0;
        int right = 0;
        int wrong = 0;
        int timeout = 0;
        List<int> allrecordList = new List<int>();
        List<int> rightrecordList = new List<int>();
        if (wordTable != null)
        {
            // Records are dash-separated numbers read position by position, so "4-5-2" gives 4, 5
            // and 2. A missing table or an empty AllRecord leaves the list empty, and no record
            // line is drawn.
            if (!string.IsNullOrEmpty(wordTable.AllRecord))
            {
                string[] records = wordTable.AllRecord.Split('-');
                for (int i = 0; i < records.Length; i++)
                {
                    allrecordList.Add(ConvertUtility.ConvertToInt(records[i]));
                }
            }
            if (!string.IsNullOrEmpty(wordTable.RightRecord))
            {
                string[] records = wordTable.RightRecord.Split('-');
                for (int i = 0; i < records.Length; i++)
                {
                    rightrecordList.Add(ConvertUtility.ConvertToInt(records[i],0));
                }
            }
        }

        if (right == 0)
        {
            right = Random.RandomRange(2, 7);
        }
        // Record i is plotted at x 21.3 * (i + 1) and at 275 times its right share: index 2 with 3
        // right of 4 lands at (63.9, 206.25).
        float scaleLength = 21.3f;
        List<Vector2> line1 = new List<Vector2>();
        List<Vector2> line2 = new List<Vector2>();
        List<Vector2> line3 = new List<Vector2>();
        List<Vector2> line4 = new List<Vector2>();
        List<Vector2> line5 = new List<Vector2>();
        List<Vector2> line6 = new List<Vector2>();
        List<Vector2> line7 = new List<Vector2>();
        List<Vector2> line8 = new List<Vector2>();
        List<Vector2> line9 = new List<Vector2>();
        List<Vector2> line10 = new List<Vector2>();
        List<Vector2> line11 = new List<Vector2>();
        List<Vector2> line12 = new List<Vector2>();
        List<Vector2> line13 = new List<Vector2>();
        List<Vector2> line14 = new List<Vector2>();
        List<Vector2> line15 = new List<Vector2>();
        List<Vector2> line16 = new List<Vector2>();
        List<Vector2> line17 = new List<Vector2>();
        List<Vector2> line18 = new List<Vector2>();

        for (int i = 0; i < allrecordList.Count; i++)
        {
            float height = 275 * ((float)rightrecordList[i] / allrecordList[i]);
            Vector2 p3 = new Vector2(scaleLength + scaleLength * i, height);     
            if (i == 0)
            {
                VetexList.Add(p3);
                // Each segment ends on a record point, and the next one starts 4 units left of
                // that point, so neighbouring segments overlap slightly. The chart line index
                // passed is the record index.
                line1.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, VetexList.ToArray());
            }
            else if (i == 1)
            {
                line1.Add(p3);
                line2.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line1.ToArray());
            }
            else if (i == 2)
            {
                line2.Add(p3);
                line3.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line2.ToArray());
            }
            else if (i == 3)
            {
                line3.Add(p3);
                line4.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line3.ToArray());
            }
            else if (i == 4)
            {
                line4.Add(p3);
                line5.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line4.ToArray());
            }
            else if (i == 5)
            {
                line5.Add(p3);
                line6.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i,line5.ToArray());
            }
            else if (i == 6)
            {
                line6.Add(p3);
                line7.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line6.ToArray());
            }
            else if (i == 7)
            {
                line7.Add(p3);
                line8.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line7.ToArray());
            }
            else if (i == 8)
            {
                line8.Add(p3);
                line9.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line8.ToArray());
            }
            else if (i == 9)
            {
                line9.Add(p3);
                line10.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line9.ToArray());
            }
            else if (i == 10)
            {
                line10.Add(p3);
                line11.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line10.ToArray());
            }
            else if (i == 11)
            {
                line11.Add(p3);
                line12.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line11.ToArray());
            }
            else if (i == 12)
            {
                line12.Add(p3);
                line13.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line12.ToArray());
            }
            else if (i == 29)
            {
                // After index 12 only records 29, 89, 179 and 355 are plotted. The segment begun
                // at 12 runs straight to 29, then 29 to 89, 89 to 179 and 179 to 355, and records
                // in between are skipped.
                line13.Add(p3);
                line14.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line13.ToArray());
            }
            else if (i == 89)
            {
                line14.Add(p3);
                line15.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line14.ToArray());
            }
            else if (i == 179)
            {
                line15.Add(p3);
                line16.Add(new Vector2(scaleLength + scaleLength * i - 4f, height));
                LineChartScript.CreateLine(i, line15.ToArray());
            }
            else if (i == 355)
            {
                line16.Add(p3);
                // Index 355 closes the last segment and starts no new one.
                LineChartScript.CreateLine(i, line16.ToArray());
            }
        }


        // Placed at the average point on the chart line, lifted into this panel's space like the
        // other labels.
        localpos = new Vector3(averagePoint.x, averagePoint.y, 0);
        worldpos = LineChartScript.GetDrawLine(0).TransformPoint(localpos);
        localpos = this.transform.InverseTransformPoint(worldpos);
        averageLabel.transform.localPosition = localpos;


        // The title label shows the same rounded average as the chart label.
        averageLabel.text = Mathf.RoundToInt(averageAccurancy * 100).ToString() + "%";
        averageTitleLabel.text = Mathf.RoundToInt(averageAccurancy * 100).ToString() + "%";
        bookLabel.text = BookShelf.Instance.GetBookInfo(BookShelf.Instance.ActiveBookProcess.BookId).Name;
    }

    /// <summary>
    /// Clears the value labels but still fills the book name, so the empty-data view names the
    /// book.
    /// </summary>
    void Reset()
    {
        minLabel.text = string.Empty;
        maxLabel.text = string.Empty;
        averageLabel.text = string.Empty;
        averageTitleLabel.text = string.Empty;
        bookLabel.text = BookShelf.Instance.GetBookInfo(BookShelf.Instance.ActiveBookProcess.BookId).Name;
    }
}
