/*
 * Declares the event that moves the main-menu team tutorial past its third step, and the state
 * that handles that step. On entry the state stores tearmSet_4 as the tutorial step before showing
 * a dialog with no target that the player can't click past. A TutorialNewCardEvent rebuilds the
 * overlay aimed at ShopScreen/heroCard. Only TutorialMainMenuToTearmSet4, not ToTutorialNextEvent,
 * transits to TutorialMainMenutearmSet4.
 */
using UnityEngine;
using StateChart;

/// <summary>
/// Carries no data; its type alone selects the ToNextTutorial binding.
/// </summary>
public class TutorialMainMenuToTearmSet4 : IEvent
{
    public TutorialMainMenuToTearmSet4() { }

}

public class TutorialMainMenutearmSet3 : IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet3(IState<TutorialStateMachine> outer)
        : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(TutorialMainMenuToTearmSet4), ToNextTutorial);
        Bind(typeof(TutorialNewCardEvent), NewCardLoaded);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_4;
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("恭喜您获得了新的战力！让我们看看该英雄的详细介绍吧！");
        obj.ConinueOnAnywhereClick(false);
        obj.setPos(TutorialTemplate.position.Top);

    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }

    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("ToNextTutorial");

        return fsm.Transit(typeof(TutorialMainMenutearmSet4));
    }
    EResult NewCardLoaded(TutorialStateMachine fsm, IEvent ievt)
    {
        // Destroying first keeps a single overlay when the card arrives while the entry dialog is
        // still shown.
        TutorialSystem.DestroyTutorialTemplate();
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        Debug.Log("NewCardLoadedEvent");
        obj.SetDialog("恭喜您获得了新的战力！让我们看看该英雄的详细介绍吧！");
        obj.ConinueOnAnywhereClick(false);
        obj.ToggleTargetOn("ShopScreen/heroCard");
        obj.setPos(TutorialTemplate.position.Top);
        return EResult.Forward;
    }
}
