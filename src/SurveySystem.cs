/*
 * Process-wide survey state reached through GetInstance. It keeps the current question list and
 * survey id, checks PlayerPrefs for a completed submission, and turns items into a GameSurvey
 * record for the server. ToSurvey(items) also replaces the stored list that GetSurveyItems returns
 * afterwards.
 */
using NetSystem;
using System.Collections.Generic;
using UnityEngine;

public class SurveySystem
{
    static SurveySystem mInstance;

    bool isCommitedOnServer = false; 
    public static int LevelLimit = 10; 
    List<SurveyItem> mSurveyItems = new List<SurveyItem>();

    int mSurveyId = Constants.SURVEY_ID; 
    public int SurveyId
    {
        set
        {
            mSurveyId = value; 
        }
        get
        {
            return mSurveyId;
        }
    }
    public bool IsCommitedOnServer
    {
        set
        {
            isCommitedOnServer = value;
        }
        get
        {
            return isCommitedOnServer;
        }
    }
    public static SurveySystem GetInstance()
    {
        if (mInstance == null)
            mInstance = new SurveySystem();
        return mInstance; 
    }
    public List<SurveyItem> GetSurveyItems()
    {
        return mSurveyItems;
    }
    public bool IsCommitedOnLocal()
    {
        // Returns true only when a local player id exists and PlayerPrefs holds the current
        // SurveyId under KEY_SURVEY, as written after a successful submit. A stored id from
        // another survey counts as not committed.
        int playerid = GameManager.GetInstance().LoadLocalPlayerId();
        if (playerid == 0)
        {
            return false; 
        }
        if (PlayerPrefs.HasKey(Constants.KEY_SURVEY))
        {
            int surveyid = PlayerPrefs.GetInt(Constants.KEY_SURVEY);
            if (surveyid != GetInstance().SurveyId)
            {
                return false;
            }
            return true;
        }
        return false; 
    }
    public GameSurvey ToSurvey()
    {
        return ToSurvey(mSurveyItems); 
    }
    public GameSurvey ToSurvey(List<SurveyItem> items)
    {
        GameSurvey gameSurvey = new GameSurvey(); 
        // Replacing the stored list here is what lets callers check answers through GetSurveyItems
        // afterwards.
        mSurveyItems = items;
        GameManager gm = GameManager.GetInstance(); 
        gameSurvey.PlayerId = gm.CurrentPlayer.PlayerId;
        gameSurvey.SurveyId = mSurveyId;
        gameSurvey.Commited = 1;
        gameSurvey.CreateTime = ServerTime.GetNewTime().Now;

        List<string> ansList = new List<string>(); 
        foreach (SurveyItem item in items)
        {
            ansList.Add(item.ToAnswerString()); 
        }
        // Items are joined with semicolons, and each is already comma-joined, e.g. "1,3;2;some
        // text".
        gameSurvey.Answer = string.Join(";", ansList.ToArray()); 
        return gameSurvey; 
    }
    public void PrintSurvey(GameSurvey survey)
    {
        Debug.Log(survey.PlayerId + "  " + survey.CreateTime); 
        Debug.Log(survey.Answer); 
    }
}
