/*
 * Runs when the battle-end flow reaches this state, and its entry step either leaves the battle or
 * starts it again, depending on fsm.bFightAgain. To leave, it shows a loading popup, may notify
 * the tutorial system, clears battle-scoped data through ClearBattle, and then either shows a quit
 * prompt or loads the main menu scene asynchronously. To fight again, it clears the flag, resets
 * rewards and the learning list, and reloads the battle scene. Update and NextStage events are
 * bound but only return Forward.
 */
using UnityEngine;
using StateChart;
using SmartLocalization;

public class BattleEndReturnState : IState<BattleEndStateMachine>
{
    public BattleEndReturnState(IState<BattleEndStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), new Reaction<BattleEndStateMachine, IEvent>(Update));
        Bind(typeof(BattleEndNextStageEvent), new Reaction<BattleEndStateMachine, IEvent>(NextStage));
    }

    public void OnButtonOKClicked()
    {
        Application.Quit();
    }

    protected override void OnEntry(BattleEndStateMachine fsm)
    {
        GameManager gm = GameManager.GetInstance();
        if (fsm.bFightAgain == false)
        {
            fsm.battleEndScript.loadingPopup.ShowLoading();

            // The tutorial event fires only when both hold: today's words are reached and the
            // player is at exactly the tearmSet_39 step.
            if (WordScheduler.GetInstance().HaveTodayWordsReached() && gm.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_39)
            {
                TutorialSystem.Instance.ProcessEvent(new TutorialWordReachedRequestEvent());
            }

            // Clearing happens before the scene load, so the next scene does not see this battle's
            // friend, quest, record or scene type.
            ClearBattle();
            // Only when FinalLoginTimeStamp equals 100 is the quit prompt shown instead of loading
            // the main menu.
            if (gm.FinalLoginTimeStamp == 100)
            {
                // Pressing OK calls OnButtonOKClicked, which quits the application.
                GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("IS_QUIT"), OnButtonOKClicked, null, GameLoadingPopup.ButtonStyle.OK);
            }
            else
            {
                Application.LoadLevelAsync(Constants.MAINMENU_SCREEN);
            }
        }
        else
        {
            //战斗被结束了
            fsm.bFightAgain = false;
            // Rewards and the learning list are rebuilt before the battle scene loads again.
            gm.ResetReward();
            WordScheduler.GetInstance().GenerateLearningList();
            Application.LoadLevelAsync(Constants.BATTLE_SCREEN);
        }
    }

    protected override void OnExit(BattleEndStateMachine fsm)
    {
    }

    private EResult Update(BattleEndStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }

    private EResult NextStage(BattleEndStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }

    private EResult FightAgain(BattleEndStateMachine fsm, IEvent evt)
    {
        return EResult.Forward;
    }

    /// <summary>
    /// 战斗已经结束，释放战斗掉一些临时数据。
    /// </summary>
    void ClearBattle()
    {
        GameManager gm = GameManager.GetInstance();
        gm.SyncDataInMainMenu = false;
        gm.friend = null;
        BattleSystem.Instance.BattleRecord = null;
        gm.CurrentQuest = null;
        BattleSystem.Instance.CurrentSceneType = Category.UnknownScene;
        // Each card still listed in CardsOnBattle recalculates its fighting properties after the
        // battle data above has been cleared.
        for (int i = 0; i < gm.CardsOnBattle.Count; i++)
        {
            gm.CardsOnBattle[i].RecalcFightingProperty();
        }
    }
}
