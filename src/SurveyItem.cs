/*
 * Holds one survey question: its id, type, prompt text and the answers collected for it, which
 * ToAnswerString flattens into a single string.
 */
using UnityEngine;
using System.Collections.Generic; 

public class SurveyItem
{
    SurveyItemType mType;
    string mQuestion;
    List<string> answer_tips = new List<string>();
    List<string> answers = new List<string>();
    /// <summary>
    /// Stays -1 unless SetId is called.
    /// </summary>
    int mId = -1;

    public string question
    {
        set {mQuestion = value; }
        get {return mQuestion;}
    }
    public int GetId()
    {
        return mId; 
    }
    public void SetId(int id)
    {
        mId = id; 
    }
    public SurveyItemType GetSurveyType()
    {
        return mType; 
    }
    public void SetType(SurveyItemType type)
    {
        mType = type; 
    }
    public string GetTip(int index)
    {
        return answer_tips[index];
    }
    public void AddTip(string tip)
    {
        answer_tips.Add(tip);
    }
    public string GetAnswer(int index)
    {
        return answers[index];
    }
    public void AddAnswer(string answer)
    {
        answers.Add(answer);
    }
    public void ClearAnswer()
    {
        answers.Clear();
    }
    public bool IsAnswered()
    {
        return answers.Count > 0;
    }
    /// <summary>
    /// A Commont item yields only its first answer, so it needs at least one answer added. Other
    /// types join all answers with commas: answers "1" and "3" give "1,3", and no answers give an
    /// empty string.
    /// </summary>
    public string ToAnswerString()
    {
        string ans = string.Empty;
        if (mType == SurveyItemType.Commont)
        {
            ans = GetAnswer(0);
        }
        else
        {
            ans = string.Join(",", answers.ToArray());
        }
        return ans;
    }

}
