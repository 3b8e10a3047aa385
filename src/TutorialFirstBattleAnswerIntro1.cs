/*
 * Runs the first-battle tutorial step that points at the correct answer. On entry it finds the
 * answer button that holds the current word's definition. It then opens an overlay aimed at that
 * button, with continue-anywhere off so the player has to answer, and stores AnswerIntro2 as the
 * player's tutorial step. A ToTutorialNextEvent moves on to TutorialFirstBattleTimerIntro1, and
 * leaving by any route destroys the overlay.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleAnswerIntro1 : IState<TutorialStateMachine>
{
    public TutorialFirstBattleAnswerIntro1(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
        Bind(typeof(TutorialClearMask), TutorialClearMaskCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        // Stays empty if no option matches, which leaves the target path ending at AnswerGrid/.
        string correspondOptionName = string.Empty;
        Word word = WordScheduler.GetInstance().GetCurrentWord();
        // Relies on optionList's children being in the same order as OtherOptions: if OtherOptions
        // is ["x","y","z"] and Definition is "y", i becomes 1 and the second child's name is used.
        for (int i = 0; i < word.OtherOptions.Count; ++i)
        {
            string str = word.OtherOptions[i];
            if (str.Equals(word.Definition))
            {
                correspondOptionName = BattleLogic.instance.optionList.transform.GetChild(i).gameObject.name;
                break;
            }
        }


        UserDataLogger.LogEvent("E_TUT_ANSWER_INTRO1");
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("知识就是力量！选对题目可以让英雄攻击哦！");
        obj.ConinueOnAnywhereClick(false);
        obj.ToggleTargetOn("QuestionArea/AnswersPanel/DragPanel/AnswerGrid/" + correspondOptionName);
        obj.TargetOutline(true);
        obj.setPos(TutorialTemplate.position.Top);
        // Stored on entry and again in OnExit, so the saved step is AnswerIntro2 whether the state
        // is left or not.
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.AnswerIntro2;
    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.AnswerIntro2;
    }

    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleTimerIntro1));
    }
    /// <summary>
    /// Removes the overlay while the machine stays in this state; OnExit still calls
    /// DestroyTutorialTemplate later.
    /// </summary>
    EResult TutorialClearMaskCase(TutorialStateMachine fsm, IEvent ievt)
    {
        TutorialSystem.DestroyTutorialTemplate();
        return EResult.Forward;
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
