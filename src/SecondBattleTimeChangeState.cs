/*
 * Tutorial step under the first-battle state that stays quiet until TimerTutorialEvent arrives. It
 * then shows a dialog that points at the header's battle-mode button and holds the screen fixed.
 * ToTutorialNextEvent returns the machine to TutorialIdleState. Leaving the state clears the
 * speed-tutorial flag and advances the player's tutorial step.
 */
using UnityEngine;

public class SecondBattleTimeChangeState : StateChart.IState<TutorialStateMachine>
{
    public SecondBattleTimeChangeState(StateChart.IState<TutorialStateMachine> outer) : base (outer)
    {
        Bind(typeof(UpdateEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(Update));

        Bind(typeof(ToTutorialNextEvent),
            new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(ToNextTutorial));

	    Bind(typeof(TimerTutorialEvent),
		    new StateChart.Reaction<TutorialStateMachine, StateChart.IEvent>(TimerActive));
    }

    protected override void OnEntry(TutorialStateMachine fsm)
    {
    }

    protected override void OnExit(TutorialStateMachine fsm)
    {
        // This runs however the state is left, so the static flag is reset and tearmSet_21 is
        // stored on the current player even if the timer dialog was never shown.
        TutorialSystem.isSpeedTutorial = false;
        GameManager.GetInstance().CurrentPlayer.TutorialStep = TutorialStep.tearmSet_21;
    }
	
    StateChart.EResult Update(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;
        return StateChart.EResult.Forward;
    }

    StateChart.EResult ToNextTutorial(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        Debug.Log("jump to next tutorial");
        return fsm.Transit (typeof(TutorialIdleState));
    }
	
	
    StateChart.EResult TimerActive(TutorialStateMachine fsm, StateChart.IEvent ievt)
    {
        // Each TimerTutorialEvent loads another template and overwrites
        // TutorialSystem.UIPrefabInstance. The button is looked up by its path string, and passing
        // false means clicks elsewhere do not advance.
        TutorialTemplate tutorialTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();
        tutorialTemplate.SetDialog("如果您想要更快的背单词，可以点击这里，切换成学习模式哦~");
        tutorialTemplate.ConinueOnAnywhereClick(false);
        tutorialTemplate.ToggleTargetOn("Header/BattleModeButton", false);
        tutorialTemplate.setPos(TutorialTemplate.position.middleTop);    
        tutorialTemplate.TargetArrow(true, PointerArrow.AboveBellow.below, -23); 
		tutorialTemplate.ForceFixScreen();
		return StateChart.EResult.Forward;
    }
}
