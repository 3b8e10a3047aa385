/*
 * Explains the hero's special move once it triggers. The overlay is aimed at the hero container of
 * the scene's BattleControl, placed middle-bottom, and closes on any click. Entry logs
 * E_TUT_COMBO_INTRO2 and, together with exit, stores ComboIntro4 as the tutorial step.
 * ToTutorialNextEvent transits to TutorialFirstBattleComboIntro3.
 */
using UnityEngine;
using StateChart;

public class TutorialFirstBattleComboIntro2 : IState<TutorialStateMachine>
{
    public TutorialFirstBattleComboIntro2(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("您的英雄发动了大招！您有10秒钟来给与大招加成。答对题目越多，伤害加成就越高！");
        obj.ConinueOnAnywhereClick(true);
        // FindObjectOfType returns the first active BattleControl it finds, or null if there is
        // none, in which case reading heroContainer throws before the overlay is positioned.
        obj.ToggleTargetOn(GameObject.FindObjectOfType<BattleControl>().heroContainer);
        obj.setPos(TutorialTemplate.position.middleBottom);
        UserDataLogger.LogEvent("E_TUT_COMBO_INTRO2");
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.ComboIntro4;

    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.ComboIntro4;
    }


    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialFirstBattleComboIntro3));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
