/*
 * Survey window that, on the commit message, gathers each SurveyItemUI child's answers and builds
 * a GameSurvey through SurveySystem. If every question is answered, it sends the survey via
 * GameManager.SaveSurvey behind a loading popup. CommitedAfter then records the survey id, credits
 * the player, and hides the window and survey button, unless the save left pending processes or
 * errors.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurveySystemUI : UIWindow {
    
    void Start () 
    {
	}

	// Update is called once per frame
	void Update () {
	
	}

    List<SurveyItem> CollectSurveyItem()
    {
        SurveyItemUI[] items = this.gameObject.GetComponentsInChildren<SurveyItemUI>();
        List<SurveyItem> list = new List<SurveyItem>();
        foreach (SurveyItemUI item in items)
        {
            var SItem = item.GetSurveyItem();
            
            list.Add(SItem);
        }

        return list; 
    }

    public List<string> HasNoAnswerItem()
    {
        List<string> noAnsList = new List<string>(); 
        // Reads the list that ToSurvey stored, so it reflects this commit's items only when
        // ToSurvey runs first.
        List<SurveyItem> list = SurveySystem.GetInstance().GetSurveyItems(); 
        foreach (SurveyItem item in list)
        {
            if (item.IsAnswered() == false)
            {
                noAnsList.Add(item.GetId().ToString()); 
            }
        }
        return noAnsList; 
    }
    #region Msg Handle
    public void OnCommitSurvey(GameObject go)
    {
        Debug.Log("OnCommitSurvey"); 
        CommitSurveyToServer(); 
    }
    void CommitSurveyToServer()
    {
        List<SurveyItem> items = CollectSurveyItem();
        // Must run before HasNoAnswerItem below, which reads the list this call stores; the survey
        // built here is dropped if any item is unanswered.
        GameSurvey survey = SurveySystem.GetInstance().ToSurvey(items);

        List<string> noAnsList = HasNoAnswerItem(); 
        MainMenu mainMenu = NGUITools.FindInParents<MainMenu>(gameObject);
        if (noAnsList.Count > 0)
        {
            string str = string.Join(", ", noAnsList.ToArray());
            mainMenu.messageBox.Show(string.Empty, "你还有第 " + str + "  题尚未回答。", ButtonGroup.OK);
            return;
        }

        mainMenu.loadingPopup.ShowLoading();
        // A retry reruns the whole commit, collecting answers from the UI again.
        mainMenu.loadingPopup.retryFunc = CommitSurveyToServer;
        StartCoroutine(GameManager.GetInstance().SaveSurvey(survey, CommitedAfter));
    }
    void CommitedAfter()
    {
        GameManager gm = GameManager.GetInstance();
        // Pending processes or errors hide the window but skip storing the id and hiding the
        // loading popup, so IsCommitedOnLocal stays false.
        if (gm.Process.Count > 0)
        {  
            SetVisible(false); 
            return;
        }
        if (gm.errorCount > 0)
        {
            SetVisible(false);
            return;
        }
        PlayerPrefs.SetInt(Constants.KEY_SURVEY, SurveySystem.GetInstance().SurveyId); 
        MainMenu mainMenu = NGUITools.FindInParents<MainMenu>(gameObject);
        mainMenu.loadingPopup.Hide();
        gm.CurrentPlayer.Diamond += 100;

        MainMenu mainMenu2 = NGUITools.FindInParents<MainMenu>(gameObject);
        mainMenu2.header.DisplayPlayer(); 
        SetVisible(false);

        mainMenu.mSurveyButton.SetActive(false); 
    }

    #endregion
}
