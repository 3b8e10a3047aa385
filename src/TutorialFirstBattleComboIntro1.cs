/*
 * Runs the combo step of the first-battle tutorial. Like the answer step, it finds the answer
 * button whose option text equals the current word's definition and aims an overlay at it that the
 * player can't click past. It stores ComboIntro3 as the tutorial step on entry and again on exit.
 * ToTutorialNextEvent moves on to TutorialFirstBattleComboIntro2, while TutorialClearMask and
 * TutorialSpecialCaseEvent both remove the overlay without leaving the state.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleComboIntro1 : IState<TutorialStateMachine>
{
    public TutorialFirstBattleComboIntro1(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
        Bind(typeof(TutorialClearMask), TutorialClearMaskCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {

        string correspondOptionName = string.Empty;
        Word word = WordScheduler.GetInstance().GetCurrentWord();
        // Index i in OtherOptions is reused as a child index under optionList, so the two must
        // share an order; with no match the name stays empty.
        for (int i = 0; i < word.OtherOptions.Count; ++i)
        {
            string str = word.OtherOptions[i];
            if (str.Equals(word.Definition))
            {
                correspondOptionName = BattleLogic.instance.optionList.transform.GetChild(i).gameObject.name;
                break;
            }
        }
        UserDataLogger.LogEvent("E_TUT_COMBO_INTRO1");
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("答对题目还有一定几率触发该英雄的大绝招！让我们来试试吧！");
        obj.ConinueOnAnywhereClick(false);
        // Takes the bare child name as the target.
        obj.ToggleTargetOn(correspondOptionName);
        obj.TargetOutline(true);
        obj.setPos(TutorialTemplate.position.Top);
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.ComboIntro3;


    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.ComboIntro3;
    }


    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleComboIntro2));
    }
    EResult TutorialClearMaskCase(TutorialStateMachine fsm, IEvent ievt)
    {
        TutorialSystem.DestroyTutorialTemplate();
        return EResult.Forward;
    }
    /// <summary>
    /// Unlike the sibling states, this handler removes the overlay instead of only logging.
    /// </summary>
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        TutorialSystem.DestroyTutorialTemplate();

        return EResult.Forward;

    }

}
