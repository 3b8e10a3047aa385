/*
 * Guides the player to the recruit button in the shop. Entry looks up DrawCard/btnDrawCard1 under
 * MainMenu's shop screen, aims an overlay at it that the player can't click past, and stores
 * tearmSet_3 as the tutorial step. ToTutorialNextEvent transits to TutorialMainMenutearmSet3, and
 * exit destroys the overlay.
 */
using UnityEngine;
using StateChart;

public class TutorialMainMenutearmSet2 : IState<TutorialStateMachine>
{
    public TutorialMainMenutearmSet2(IState<TutorialStateMachine> outer) : base(outer)
    {
        this.Bind(typeof(UpdateEvent), this.Update);
        Bind(typeof(ToTutorialNextEvent), ToNextTutorial);
        Bind(typeof(TutorialSpecialCaseEvent), OurSpecialCase);
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {


        // Transform.FindChild returns null when the path does not exist, and reading gameObject
        // would then throw before any overlay is created, so the shop screen's hierarchy must
        // contain this path.
        GameObject cardObject = MainMenu.instance.shopScreen.transform.FindChild("DrawCard/btnDrawCard1").gameObject;

        TutorialTemplate obj = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        obj.SetDialog("点击招募一位英雄吧！");
        obj.ConinueOnAnywhereClick(false);
        obj.ToggleTargetOn(cardObject);
        obj.setPos(TutorialTemplate.position.Top);
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_3;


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
        return fsm.Transit(typeof(TutorialMainMenutearmSet3));
    }
    EResult OurSpecialCase(TutorialStateMachine fsm, IEvent ievt)
    {
        Debug.Log("some special case to do....");
        return EResult.Forward;

    }

}
