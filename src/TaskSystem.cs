/*
 * Keeps the player's task records and rebuilds the list of tasks to display. The two Add methods
 * store copies keyed by TaskId. GenerateTaskListOnShow walks that history one category at a time
 * and checks it against the current player, game progress, word schedule and active book. It
 * either reuses a stored record, overwriting its status in place, or creates a new one from a
 * template in TaskContainer. Every candidate passes through AddTaskProgress, which drops nulls, so
 * list order follows section order. The remaining helpers turn a record into localized status
 * text, progress text and an icon name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class TaskSystem
{
    private static TaskSystem mInstance = null;
    /// <summary>
    /// Holds at most one record per TaskId, enforced by both Add methods, and stores copies rather
    /// than the caller's objects. GenerateTaskListOnShow still changes some of these records in
    /// place.
    /// </summary>
    private List<TaskProgress> TaskHistory = new List<TaskProgress>();
    /// <summary>
    /// Cleared and refilled on each GenerateTaskListOnShow call and returned directly, so a
    /// reference a caller kept is emptied and refilled by the next call.
    /// </summary>
    private List<TaskProgress> DailyTaskList = new List<TaskProgress>();

    /// <summary>
    /// Created on first access; since mInstance is private and never reset, the history lives for
    /// the rest of the run.
    /// </summary>
    public static TaskSystem Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TaskSystem();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    public int GetRewardCount(int rewardCount)
    {
        return rewardCount;
    }

    /// <summary>
    /// Upsert by TaskId: a matching record is removed and a fresh copy appended, so a replaced task
    /// moves to the end of the history whatever its date.
    /// </summary>
    public void AddTaskHistory(TaskProgress taskprogress)
    {
        //先搜尋有沒有舊的資料，可以直接更新，沒有找到就new
        TaskProgress history = TaskHistory.Find((p) => { return p.TaskId == taskprogress.TaskId; });
        if (history == null)
        {
            TaskProgress newtaskprogress = CopyTaskprogress(taskprogress);
            TaskHistory.Add(newtaskprogress);
        }
        else
        {
            Debug.Log("remove task " + history.Id + "  " + history.TaskId);
            TaskHistory.Remove(history);
            TaskProgress newtaskprogress = CopyTaskprogress(taskprogress);
            TaskHistory.Add(newtaskprogress);
        }
    }

    /// <summary>
    /// A stored record is replaced only when the incoming UpdateDate is equal or later. For
    /// example, stored 10:00 and incoming 09:00 gives -3600 seconds, so the older incoming data is
    /// dropped.
    /// </summary>
    public void AddTaskHistoryNoDuplicate(TaskProgress taskprogress)
    {
        GameManager game = GameManager.GetInstance();
        //先搜尋有沒有舊的資料，可以直接更新，沒有找到就new
        TaskProgress history = TaskHistory.Find((p) => { return p.TaskId == taskprogress.TaskId; });
        if (history == null)
        {
            TaskProgress newtaskprogress = CopyTaskprogress(taskprogress);
            TaskHistory.Add(newtaskprogress);
        }
        else
        {
            {
                double compare = (taskprogress.UpdateDate - history.UpdateDate).TotalSeconds;
				
				if(compare>=0)
				{
					TaskHistory.Remove(history);
					TaskProgress newtaskprogress = CopyTaskprogress(taskprogress);
					TaskHistory.Add(newtaskprogress);
				}
            }
        }
    }

    public List<TaskProgress> GenerateTaskListOnShow()
    {
        GameManager game = GameManager.GetInstance();
        Player player = game.CurrentPlayer;
        // Clearing first means nothing from an earlier call survives, and each section below
        // appends in turn, which fixes the display order.
        DailyTaskList.Clear();

        //1 每日登入任務
        List<TaskProgress> signLoginTaskList = TaskHistory.FindAll((p) => { return p.Category == TaskCategory.Login; });
        // Find returns the first Login record in history order. It is reused with Complete when it
        // was updated yesterday, a new one is made when none exists, and otherwise no Login entry
        // is listed.
        TaskProgress latestLoginTask = TaskHistory.Find((p) => { return p.Category == TaskCategory.Login; });
        if (latestLoginTask == null||IsYestodayTask(latestLoginTask))
        {
            TaskProgress newprogress = CreateOrSetTaskProgress(latestLoginTask, TaskCategory.Login, TaskStatus.Complete);
            AddTaskProgress(newprogress);
        }

        //1.5 月卡
        TaskProgress server = TaskHistory.Find((p) => { return p.Category == TaskCategory.Month; });

        // A stored month-card record is reused when it was updated yesterday, is not from the last
        // month, and the player still holds the card.
        if (server != null && IsYestodayTask(server) && !IsLastMonthTask(server) && player.HasMonthCard)
        {
            TaskProgress progress = CreateOrSetTaskProgress(server, TaskCategory.Month, TaskStatus.Complete);
            AddTaskProgress(progress);
        }
        else if (server == null && !player.HasTimeCardReward() && ServerTime.GetNewTime().WithinMonth(player.MonthCardStartDate) && player.HasMonthCard)
        {
            // server is null in this branch, so a new Month record is built from the first Month
            // template.
            TaskProgress progress = CreateOrSetTaskProgress(server, TaskCategory.Month, TaskStatus.Complete);
            AddTaskProgress(progress);
        }

        //1.6 月卡福利
        TaskProgress month1 = TaskHistory.Find((p) => p.Category == TaskCategory.Month1);
        // Only the block matching player.MonthTaskType can add anything, so at most one of the
        // nine card-benefit entries appears. It appears when none is stored, or when the stored
        // one was updated yesterday and its period check is false.
        if (player.MonthTaskType == TaskCategory.Month1)
        {
            if (month1 == null || (IsYestodayTask(month1) && !IsLastMonthTask(month1)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(month1, TaskCategory.Month1, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }

        TaskProgress month2 = TaskHistory.Find((p) => p.Category == TaskCategory.Month2);
        if (player.MonthTaskType == TaskCategory.Month2)
        {
            if (month2 == null || (IsYestodayTask(month2) && !IsLastMonthTask(month2)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(month2, TaskCategory.Month2, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }

        TaskProgress month3 = TaskHistory.Find((p) => p.Category == TaskCategory.Month3);
        if (player.MonthTaskType == TaskCategory.Month3)
        {
            if (month3 == null || (IsYestodayTask(month3) && !IsLastMonthTask(month3)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(month3, TaskCategory.Month3, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }
        // Same rule as the month blocks, with IsLastSeasonTask as the period check; the == null
        // test short-circuits before that call.
        TaskProgress season1 = TaskHistory.Find((p) => p.Category == TaskCategory.Season1);
        if (player.MonthTaskType == TaskCategory.Season1)
        {
            if (season1 == null || (IsYestodayTask(season1) && !IsLastSeasonTask(season1)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(season1, TaskCategory.Season1, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }
        TaskProgress season2 = TaskHistory.Find((p) => p.Category == TaskCategory.Season2);
        if (player.MonthTaskType == TaskCategory.Season2)
        {
            if (season2 == null || (IsYestodayTask(season2) && !IsLastSeasonTask(season2)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(season2, TaskCategory.Season2, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }
        TaskProgress season3 = TaskHistory.Find((p) => p.Category == TaskCategory.Season3);
        if (player.MonthTaskType == TaskCategory.Season3)
        {
            if (season3 == null || (IsYestodayTask(season3) && !IsLastSeasonTask(season3)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(season3, TaskCategory.Season3, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }

        // Half-year variant; IsLastHalfYearTask gives the period check.
        TaskProgress halfyear1 = TaskHistory.Find((p) => p.Category == TaskCategory.HalfYear1);
        if (player.MonthTaskType == TaskCategory.HalfYear1)
        {
            if (halfyear1 == null || (IsYestodayTask(halfyear1) && !IsLastHalfYearTask(halfyear1)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(halfyear1, TaskCategory.HalfYear1, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }
        TaskProgress halfyear2 = TaskHistory.Find((p) => p.Category == TaskCategory.HalfYear2);
        if (player.MonthTaskType == TaskCategory.HalfYear2)
        {
            if (halfyear2 == null || (IsYestodayTask(halfyear2) && !IsLastHalfYearTask(halfyear2)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(halfyear2, TaskCategory.HalfYear2, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }
        TaskProgress halfyear3 = TaskHistory.Find((p) => p.Category == TaskCategory.HalfYear3);
        if (player.MonthTaskType == TaskCategory.HalfYear3)
        {
            if (halfyear3 == null || (IsYestodayTask(halfyear3) && !IsLastHalfYearTask(halfyear3)))
            {
                TaskProgress progresss = CreateOrSetTaskProgress(halfyear3, TaskCategory.HalfYear3, TaskStatus.Complete);
                AddTaskProgress(progresss);
            }
        }

        //1.6.1 月卡時限內的首儲福利
        if (player.HasMonthReward() && player.FirstMonthCard == 1)
        {
            // Passing null always builds a fresh Fmonth record, so this entry depends only on the
            // player flags and not on history.
            TaskProgress progress = CreateOrSetTaskProgress(null, TaskCategory.Fmonth, TaskStatus.Complete);
            AddTaskProgress(progress);
        }
        if (player.HasSeasonReward() && player.FirstSeasonCard == 1)
        {
            TaskProgress progress = CreateOrSetTaskProgress(null, TaskCategory.Fseason, TaskStatus.Complete);
            AddTaskProgress(progress);
        }
        if (player.HasHalfYearReward() && player.FirstHalfYearCard == 1)
        {
            TaskProgress progress = CreateOrSetTaskProgress(null, TaskCategory.FHalfYear, TaskStatus.Complete);
            AddTaskProgress(progress);
        }

        //2 過關任務
        List<TaskProgress> finishtasklist = TaskHistory.FindAll((p) => { return p.Category == TaskCategory.Quest; });
        // Every completed quest gets a Complete Quest entry unless history holds a Closed Quest
        // record for the same scene and quest, or no template matches.
        List<QuestProgress> finishquestlist = game.GameProgress.FindAll((p) => { return p.Status == GameStatus.Complete; });
        //解過關任務
        for (int i = 0; i < finishquestlist.Count; i++)
        {
            QuestProgress questprogress = finishquestlist[i];
            GameApplication.Instance.LogObject(questprogress);
            if (CouldRewarded(questprogress.SceneId, questprogress.QuestId))
            {
                Debug.Log(string.Format("reward=> {0} {1}", questprogress.SceneId, questprogress.QuestId));
                Task task = game.TaskContainer.FindTaskBySceneIdAndQuestId(questprogress.SceneId, questprogress.QuestId);
                if (task != null)
                {
                    TaskProgress progress = CreateTaskProgress(task, TaskStatus.Complete);
                    AddTaskProgress(progress);
                    GameApplication.Instance.LogObject(progress);
                }
            }
        }

        Debug.Log("decide next dungeon quest");
        // Only the highest unlocked normal scene is scanned. The first quest still Unlocked and
        // backed by a template becomes the single InProgress entry, then the loop stops.
        Scene maxscene = game.GetMaxUnlockedScene(Category.NormalScene);
        if (maxscene != null)
        {
            for (int i = 0; i < maxscene.QuestList.Count; i++)
            {
                Quest quest = maxscene.QuestList[i];
                if (quest.Status != GameStatus.Unlocked)
                    continue;
                Task task = game.TaskContainer.FindTaskBySceneIdAndQuestId(quest.SceneId, quest.QuestId);
                if (task == null)
                    continue;

                TaskProgress newprogress = CreateTaskProgress(task, TaskStatus.InProgress);
                AddTaskProgress(newprogress);
                break;
            }
        }

        #region 3.單字任務+簽到天數任務
        //daily learn task logical
        if (!player.HaveReceivedDailyTaskReward(ServerTime.GetNewTime().Now))
        {
            // Reached only while today's daily reward, by server time, is unclaimed. Records are
            // matched by Param1 against the day index the player derives for today.
            List<TaskProgress> signuptasklist = TaskHistory.FindAll((p) => { return p.Category == TaskCategory.SignUpDay; });
            int dailytaskindex = player.GetDailyTaskIndexByDate(ServerTime.GetNewTime().Now);
            TaskProgress dailyprogress = FindTargetSignUpTask(signuptasklist, dailytaskindex);
            //find most recently signup progress from server

            Debug.Log("daily learn task have completed");
            // Complete once today's word target is reached, otherwise InProgress; this status goes
            // to whichever record is listed below.
            TaskStatus status = WordScheduler.GetInstance().HaveTodayWordsReached() ? TaskStatus.Complete : TaskStatus.InProgress;
            // With no record for today's index, a new one comes from FindSignUpTask. A record
            // updated yesterday is reused with the new status. A record updated on any other day
            // adds nothing.
            if (dailyprogress == null)
            {
                Debug.Log("no record in server, first signup");
                Task Signuptask = game.TaskContainer.FindSignUpTask(dailytaskindex);
                if (Signuptask != null)
                {
                    TaskProgress newprogress = CreateTaskProgress(Signuptask, status);
                    AddTaskProgress(newprogress);
                }
            }
            else if (IsYestodayTask(dailyprogress))
            {
                TaskProgress sprogress = CreateOrSetTaskProgress(dailyprogress, TaskCategory.SignUpDay, status);
                AddTaskProgress(sprogress);
            }
        }
        #endregion
        #region 4.等級突破任務
        //inspect lvup task
        List<TaskProgress> levelTask = TaskHistory.FindAll((TaskProgress p) => p.Category == TaskCategory.Levelup);
        // Unclosed level records whose threshold in Param1 the player has reached switch to
        // Complete in place. Closed records and records still below their threshold are left out
        // of the list.
        for (int i = 0; i < levelTask.Count; i++)
        {
            TaskProgress task = levelTask[i];
            if (task.Status != TaskStatus.Close)
            {
                if (player.Level < task.Param1)
                {
                    continue;
                }
                task.Status = TaskStatus.Complete;
                AddTaskProgress(task);
            }
        }
        //Inspect again if any new task should be created
        for (int i = 10; i <= player.Level + 10; i += 10)
        {
            // Checks thresholds 10, 20, … up to Level + 10 and creates only the missing ones. For
            // example, level 25 checks 10, 20 and 30: 10 and 20 come out Complete and 30
            // InProgress.
            TaskProgress task = levelTask.Find((p) => { return p.Param1 == i; });
            if (task != null)
            {
                continue;
            }
            TaskStatus status = (player.Level < i) ? TaskStatus.InProgress : TaskStatus.Complete;
            // Null when no Levelup template has this Param1; AddTaskProgress then ignores it.
            TaskProgress progress = CreateTaskProgress(TaskCategory.Levelup, status, i);
            AddTaskProgress(progress);
        }
        #endregion
        #region 5.學習進度任務

        // BookRoad Param1 packs book and step as bookid * 1000 + step, so / 1000 picks the active
        // book and % 1000 gives the step.
        int bookid = BookShelf.Instance.ActiveBookProcess.BookId;
        List<TaskProgress> bookroadList = TaskHistory.FindAll((TaskProgress p) => p.Category == TaskCategory.BookRoad && (p.Param1 / 1000) == bookid);
        // Share of the active book's words that have a record. For example, 47 of 100 gives 0.47,
        // so step = RoundToInt(4.7) = 5.
        float completevalue = (float)BookShelf.Instance.ActiveBookProcess.WordRecord.Count / (float)BookShelf.Instance.ActiveWords.words.Count;
        int step = Mathf.RoundToInt(completevalue * 10);
        // Every stored, unclosed step of the active book is Complete once the ratio reaches it,
        // else InProgress.
        for (int i = 0; i < bookroadList.Count; i++)
        {
            TaskProgress task = bookroadList[i];
            if (task.Status != TaskStatus.Close)
            {
                task.Status = (task.Param1 % 1000 <= step) ? TaskStatus.Complete : TaskStatus.InProgress;
                AddTaskProgress(task);
            }
        }

        // Creates missing steps 1 through step + 1. Continuing the example, for book 3 steps 3001
        // to 3005 come out Complete and 3006 InProgress, so the upcoming step is listed if a
        // template for it exists.
        for (int i = 1; i <= step + 1; i += 1)
        {
            TaskProgress progress = bookroadList.Find((p) => { return p.Param1 % 1000 == i; });
            if (progress != null)
            {
                continue;
            }
            TaskStatus status = (i <= step) ? TaskStatus.Complete : TaskStatus.InProgress;
            TaskProgress newprogress = CreateTaskProgress(TaskCategory.BookRoad, status, bookid * 1000 + i);
            AddTaskProgress(newprogress);
        }

        #endregion
        #region 精英副本排名獎勵
        // The first Complete rank record is listed exactly as stored; nothing new is ever created
        // for this category.
        TaskProgress expedition = TaskHistory.Find((p) => p.Category == TaskCategory.ExpeditionRank && p.Status == TaskStatus.Complete);
        if (expedition != null)
        {
            AddTaskProgress(expedition);
        }
        #endregion

        #region 特賣禮包
        // Same rule as the rank reward: the first Complete offer record is re-listed unchanged.
        TaskProgress specialoffer = TaskHistory.Find((p) => p.Category == TaskCategory.SpecialOffer && p.Status == TaskStatus.Complete);
        if (specialoffer != null)
        {
            AddTaskProgress(specialoffer);
        }
        #endregion
        return DailyTaskList;
    }

    /// <summary>
    /// Linear scan that returns the first record whose Param1 equals the day index, or null.
    /// </summary>
    private TaskProgress FindTargetSignUpTask(List<TaskProgress> signuptasklist, int dailytaskindex)
    {
        for (int i = 0; i < signuptasklist.Count; i++)
        {
            if (signuptasklist[i].Param1 == dailytaskindex)
            {
                return signuptasklist[i];
            }
        }

        return null;
    }

    /// <summary>
    /// With no stored record, a new one is built from the category's first template. Otherwise the
    /// stored record itself gets the new status and is returned, so the history entry and the list
    /// entry are the same object.
    /// </summary>
    public TaskProgress CreateOrSetTaskProgress(TaskProgress progress, TaskCategory tasktype, TaskStatus taskstatus)
    {
        TaskProgress pg = null;
        if (progress == null)
        {
            pg = CreateTaskProgress(tasktype, taskstatus);
        }
        else
        {
            pg = SetTaskProgress(ref progress, taskstatus);
        }
        return pg;
    }

    //此函數不設定Param1-2
    public TaskProgress CreateTaskProgress(TaskCategory tasktype, TaskStatus taskstatus)
    {
        GameManager game = GameManager.GetInstance();
        Player player = game.CurrentPlayer;

        TaskProgress record = null;
        // Takes the first template in the container with this category, then stamps PlayerId,
        // server-now UpdateDate and Status on the new record.
        Task task = game.TaskContainer.tasks.Find((Task p) => p.Category == tasktype);
        record = new TaskProgress(task);
        record.PlayerId = player.PlayerId;
        record.UpdateDate = ServerTime.GetNewTime().Now;
        record.Status = taskstatus;
        return record;
    }

    //此函數會設定Param1
    public TaskProgress CreateTaskProgress(TaskCategory tasktype, TaskStatus taskstatus, int param1)
    {
        GameManager game = GameManager.GetInstance();
        Player player = game.CurrentPlayer;

        TaskProgress record = null;
        // Matches both category and Param1, such as Levelup 30 or BookRoad 3005. Returns null when
        // absent, so callers pass the result straight to AddTaskProgress.
        Task task = game.TaskContainer.tasks.Find((Task p) => p.Category == tasktype && p.Param1 == param1);
        if (task == null)
        {
            return null;
        }
        record = new TaskProgress(task);
        record.PlayerId = player.PlayerId;
        record.UpdateDate = ServerTime.GetNewTime().Now;
        record.Status = taskstatus;
        return record;
    }

    public TaskProgress CreateTaskProgress(Task task, TaskStatus taskstatus)
    {
        GameManager game = GameManager.GetInstance();
        Player p = game.CurrentPlayer;

        // Builds from a template the caller has already resolved, as the quest and sign-up
        // sections do.
        TaskProgress record = new TaskProgress(task);
        record.PlayerId = p.PlayerId;
        record.UpdateDate = ServerTime.GetNewTime().Now;
        record.Status = taskstatus;
        return record;
    }

    public TaskProgress CreateTaskProgress(TaskProgress progress)
    {
        GameManager game = GameManager.GetInstance();
        TaskProgress record = null;
        // Rebuilds from the template found by TaskId and keeps status, progress, finish count and
        // Id. It stamps UpdateDate with server now and does not copy PlayerId.
        Task Questtask = game.TaskContainer.Find(progress.TaskId);
        record = new TaskProgress(Questtask);
        record.Status = progress.Status;
        record.Progress = progress.Progress;
        record.FinishCount = progress.FinishCount;
        record.Id = progress.Id;
        record.UpdateDate = ServerTime.GetNewTime().Now;
        return record;
    }

    //copy for honor param2 and param3 in taskprogress.
    private TaskProgress CopyTaskprogress(TaskProgress progress)
    {
        // Unlike CreateTaskProgress(TaskProgress), keeps PlayerId and the original UpdateDate,
        // which AddTaskHistoryNoDuplicate compares against on the next update.
        GameManager game = GameManager.GetInstance();

        TaskProgress record = null;
        Task Questtask = game.TaskContainer.Find(progress.TaskId);
        record = new TaskProgress(Questtask);
        record.PlayerId = progress.PlayerId;
        record.Status = progress.Status;
        record.Progress = progress.Progress;
        record.FinishCount = progress.FinishCount;
        record.UpdateDate = progress.UpdateDate;
        record.Id = progress.Id;
        return record;
    }

    /// <summary>
    /// Returns false only when a Closed Quest record decodes to the same scene and quest. Records
    /// that fail GetSceneIdAndQuestId are skipped, and an empty history gives true.
    /// </summary>
    private bool CouldRewarded(int sceneid, int questid)
    {
        //解交過經驗
        List<TaskProgress> CloseTask = TaskHistory.FindAll((p) => p.Category == TaskCategory.Quest && p.Status == TaskStatus.Close);
        for (int j = 0; j < CloseTask.Count; ++j)
        {
            TaskProgress task = CloseTask[j];

            int taskSceneId = 0;
            int taskQuestId = 0;

            if (task.GetSceneIdAndQuestId(out taskSceneId, out taskQuestId) == false)
            {
                continue;
            }
            if (sceneid == taskSceneId && questid == taskQuestId)
            {
                return false;
            }
        }

        return true;
    }

    private TaskProgress SetTaskProgress(ref TaskProgress progress, TaskStatus tasktatus)
    {
        // Changes the record passed in and returns the same reference.
        progress.Status = tasktatus;
        return progress;
    }

    private void AddTaskProgress(TaskProgress progress)
    {
        // Null results from the template lookups are dropped here rather than at each call site.
        if (progress == null)
        {
            return;
        }
        DailyTaskList.Add(progress);
    }

    private bool IsTodayTask(TaskProgress task)
    {
        // A null record counts as not from today.
        if (task == null) return false;

        return Utils.IsToday(task.UpdateDate);
    }

    public bool IsYestodayTask(TaskProgress task)
    {
        // Null gives false, so the month-card condition fails without a stored record.
        if (task == null) return false;

        return Utils.IsYestoday(task.UpdateDate);
    }

    public bool IsLastMonthTask(TaskProgress task)
    {
        if (task == null) return false;

        return Utils.IsLastMonth(task.UpdateDate);
    }

    public bool IsLastSeasonTask(TaskProgress task)
    {
        return Utils.IsLastSeason(task.UpdateDate);
    }

    public bool IsLastHalfYearTask(TaskProgress task)
    {
        return Utils.IsLastHalfYear(task.UpdateDate);
    }

    public string GetStatus(TaskStatus status)
    {
        // Any status other than InProgress, including Close, maps to the accomplish text.
        if (status == TaskStatus.InProgress)
            return LocalizationX.instance.Get("inProgress");

        return LocalizationX.instance.Get("accomplish");
    }

    public string GetProgress(TaskProgress record)
    {
        string schedule = LocalizationX.instance.Get("schedule");
        if (record.Category == TaskCategory.Login)
        {
            return string.Format("{0}: 1/1", schedule);
        }
        else if (record.Category == TaskCategory.WordTask || record.Category == TaskCategory.SignUpDay)
        {
            Player p = GameManager.GetInstance().CurrentPlayer;
            // Progress beyond the daily target is capped: 25 of 20 words shows 20/20, while 12 of
            // 20 shows 12/20.
            if (WordScheduler.GetInstance().GetTodayProgress() > WordScheduler.GetInstance().GetTodayWordCount())
            {
                return string.Format("{0}: {1}/{1}", schedule, WordScheduler.GetInstance().GetTodayWordCount());
            }
            else
            {
                return string.Format("{0}: {1}/{2}", schedule, WordScheduler.GetInstance().GetTodayProgress(), WordScheduler.GetInstance().GetTodayWordCount());
            }
        }
        else if (record.Category == TaskCategory.Quest)
        {
            // Quest progress is binary: 0/1 while InProgress, 1/1 in every other status.
            if (record.Status == TaskStatus.InProgress)
            {
                return string.Format("{0}: 0/1", schedule);
            }
            else
            {
                return string.Format("{0}: 1/1", schedule);
            }
        }

        // Categories not handled above get no progress text.
        return string.Empty;
    }

    public string GetIcon(TaskProgress record)
    {
        string icon = string.Empty;

        // Maps the reward type to a sprite name; Diamond and Reward share one. Unmatched rewards
        // or a missing character give an empty string.
        switch (record.Reward)
        {
            case TaskReward.Coin:
                icon = "Coin1";
                break;
            case TaskReward.Diamond:
                icon = "diamond";
                break;
            case TaskReward.Card:
                {
                    // Card rewards identify the character through Param1.
                    Character c = GameManager.GetInstance().CharacterContainer.GetCharacter(record.Param1, 1);
                    if (c != null)
                    {
                        icon = c.Thumbnail;
                    }
                }
                break;
            case TaskReward.GuildCoin:
                icon = "coin4";
                break;
            case TaskReward.Reward:
                icon = "diamond";
                break;
        }
        return icon;
    }
}
