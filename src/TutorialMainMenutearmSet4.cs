/*
 * Shows the dialog that opens the next part of the main-menu tutorial. It is placed at the bottom,
 * closes on any click, and turns on the template's specialBack option, without writing a tutorial
 * step. ToTutorialNextEvent transits to TutorialMainMenutearmSet5, and exit destroys the overlay.
 */
using UnityEngine;
using StateChart;

public class TutorialMainMenutearmSet4 : IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet4(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("接着让我们再来了解一下您的阵容吧");
        obj.ConinueOnAnywhereClick(true);
        obj.setPos(TutorialTemplate.position.bottom);
        obj.enableOther(TutorialTemplate.other.specialBack);

    }


    protected override void OnExit(TutorialStateMachine fsm)
    {
        TutorialSystem.DestroyTutorialTemplate();
    }

    /// <summary>
    /// Returns EResult.Forward and never changes state.
    /// </summary>
    EResult Update(TutorialStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return EResult.Forward;
    }
    /// <summary>
    /// The transit is this handler's only effect; the overlay is removed by OnExit.
    /// </summary>
    EResult ToNextTutorial(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit(typeof(TutorialMainMenutearmSet5));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
