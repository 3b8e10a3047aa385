/*
 * Starts the main-menu team tutorial by pointing at the shop button. The overlay targets
 * BottomLeftButtons/btnShop with an arrow and fixes the screen with ForceFixScreen. It also
 * requires the player to act instead of clicking anywhere. Entry stores tearmSet_2 as the tutorial
 * step; ToTutorialNextEvent transits to TutorialMainMenutearmSet2, and exit destroys the overlay.
 */
using UnityEngine;
using StateChart;

public class TutorialMainMenutearmSet1 : IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet1(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("前方面临着残酷的考验，我们需要更强力的英雄才行！让我们来招募一个英雄吧！");
        obj.ConinueOnAnywhereClick(false);
        obj.ToggleTargetOn("BottomLeftButtons/btnShop");
        obj.TargetArrow(false, PointerArrow.AboveBellow.above, -10);
        obj.ForceFixScreen();
        // Set on entry, so the saved step is already tearmSet_2 while this dialog is still on
        // screen.
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_2;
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
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet2));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
