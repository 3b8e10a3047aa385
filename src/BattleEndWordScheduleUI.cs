/*
 * Battle-end panel that records today's word-learning progress and shows it next to the player's
 * own cards from the battle. Prepare first activates the panel. PrepareWordSchedule then builds a
 * LearnProgressData from the word scheduler and answer statistics, stamps the active book's
 * progress, saves the record through BookShelf, and fills the progress widget and the book name.
 * LoadHeroList then spawns a card model for each owned card in the battle and asks the grid to lay
 * them out. All data comes from global singletons such as GameManager, WordScheduler, WordAnalyst
 * and BookShelf.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEndWordScheduleUI : MonoBehaviour
{
    public GameObject cardModelGrid;
    public GameObject wordItemTemplate;
    public GameObject wordGrid;
    public UISprite learningSlider;
    public UILabel haveLearnedLabel;
    public UILabel totayNeedLabel;
    public UILabel shareLabel;
    public UILabel bookLabel;
    
    public LearnProgressUI learnProgressScript;
    
    void Start()
    {
    }
    
    void Update()
    {
    }
    
    public void SetVisible(bool enable_)
    {
        gameObject.SetActive(enable_);
    }
    
    public void Prepare()
    {
        SetVisible(true);
        PrepareWordSchedule();
        LoadHeroList();
    }
    
    private void PrepareWordSchedule()
    {
        GameManager gm = GameManager.GetInstance();
        float learnPercent = (float)WordScheduler.GetInstance().GetTodayProgress()/(float)WordScheduler.GetInstance().GetTodayWordCount();

        // The record combines today's progress from WordScheduler, the right and wrong answer
        // counts from WordAnalyst, the current server time, and the scheduler's mastered, total
        // and in-progress word counts.
        LearnProgressData data = new LearnProgressData(WordScheduler.GetInstance().GetTodayProgress(), WordScheduler.GetInstance().GetTodayProgress(), 
                                                       WordAnalyst.Instance.RightAnswerCount, WordAnalyst.Instance.WrongAnswerCount, 
                                                       0, ServerTime.GetNewTime().Now, 
                                                       WordScheduler.GetInstance().CountWordsMastered(), WordScheduler.GetInstance().GetTotalWordCount(),
                                                       WordScheduler.GetInstance().GetWIPCount2());
        data.BookId = BookShelf.Instance.ActiveBookProcess.BookId;
        
        // The active book process is stamped with the server time and the whole-book word count,
        // the same count written into the record below.
        BookShelf.Instance.ActiveBookProcess.LastUpdate = ServerTime.GetNewTime().Now;
        BookShelf.Instance.ActiveBookProcess.TotalWord = BookShelf.Instance.GetBookWordCount(-1);
        data.TotalWord = BookShelf.Instance.GetBookWordCount(-1);  //进度条应该是本书完成进度而不是选取的单词量的完成进度.
        
        BookShelf.Instance.SaveLearnProgress(data);
        
        // The widget is filled from the record just saved: its accuracy, KnownNumber as today's
        // count, and the book completion percent.
        learnProgressScript.SetAccurancy(data.GetAccurancy());
        learnProgressScript.SetTodayLearnCount(data.KnownNumber);
        learnProgressScript.SetBookLearnPercent(data.GetBookLearnPercent());
        
        List<LearnProgressData> latestData = BookShelf.Instance.GetLearnProgress();
        
        // The history is cut to its first MAX_LEARN_PROGRESS_SHOW_COUNT entries; if the cap were 7
        // and there were 10 entries, RemoveRange(7, 3) would drop the last three. A null list is
        // passed on unchanged.
        if (latestData != null && latestData.Count > Constants.MAX_LEARN_PROGRESS_SHOW_COUNT)
        {
            latestData.RemoveRange(Constants.MAX_LEARN_PROGRESS_SHOW_COUNT, latestData.Count - Constants.MAX_LEARN_PROGRESS_SHOW_COUNT);
        }
        
        learnProgressScript.CreateProgressBarList(latestData);

        // The book name comes from the id LoadActiveBookId returns, which is read separately from
        // the ActiveBookProcess.BookId used above.
        int bookId = BookShelf.Instance.LoadActiveBookId();
        bookLabel.text = BookShelf.Instance.GetBookInfo (bookId).Name;
    }
    
    public void LoadHeroList()
    {
        GameManager gm = GameManager.GetInstance();
        
        for(int index = 0; index < gm.CardsOnBattle.Count; index ++)
        {
            TeamCharacter teamCharacter = gm.CardsOnBattle[index];
            
            // 不是自己的
            if(gm.CurrentPlayer.FindCardById(teamCharacter.Id) == null)
            {
                continue;
            }
            
            // Each kept card gets a model instantiated under cardModelGrid, shown at scale 1.1
            // with no shadow and no bottom area.
            GameObject itemCopy = UISystem.Instance.LoadUIPrefab("CardModel", cardModelGrid, "Prefabs/CardModelTemplate");
            CardModelTemplate cardModel = itemCopy.GetComponent<CardModelTemplate>();
            cardModel.SetCard(teamCharacter, false, false);
            cardModel.SetScale(1.1f);
            cardModel.EnableModelShadow(false);
            cardModel.EnableBottomArea(false);
        }
        
        // Setting repositionNow makes the UIGrid lay out the newly added children on its next
        // update.
        UIGrid grid = cardModelGrid.GetComponent<UIGrid>();
        grid.repositionNow = true;
    }
    
    public void ShareWeChat()
    {
    }
}
