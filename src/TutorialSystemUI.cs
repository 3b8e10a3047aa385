/*
 * Scene component that owns the tutorial state machine. Awake creates the machine, publishes it
 * through TutorialSystem.Instance, builds the whole state tree and starts it in TutorialIdleState;
 * Update then feeds it one UpdateEvent per frame. Each state constructor receives its outer state,
 * giving a root TutorialMainState with an idle state, a first-battle branch and a main-menu branch
 * beneath it. Transitions elsewhere name their target by type, and each state class here is
 * constructed exactly once.
 */
using UnityEngine;

public class TutorialSystemUI : MonoBehaviour
{
    /// <summary>
    /// When true, frames report RealTime.deltaTime instead of the scale-dependent Time.deltaTime.
    /// It starts false, so Time.deltaTime is what gets sent.
    /// </summary>
    private bool isIngnoreTimeScale = false;
	private StateChart.IStateMachine<TutorialStateMachine> mTutorialFSM;

	/// <summary>
	/// Read by TutorialSystem.Instance's fallback lookup; it stays null until Awake has run.
	/// </summary>
	public StateChart.IStateMachine<TutorialStateMachine> ITutorialFSM
	{
		get
		{
			return mTutorialFSM;
		}
	}

	void Awake()
	{
		mTutorialFSM = new TutorialStateMachine();
		// Published before the states are built, so TutorialSystem.Instance returns this machine
		// without searching the scene.
		TutorialSystem.Instance = mTutorialFSM;

		//initial state
		TutorialMainState tutorialMainState = new TutorialMainState(null);
		// Sits directly under the root and is the state Init starts in. Several steps return here
		// through ToTutorialNextEvent.
		TutorialIdleState tutorialIdleState = new TutorialIdleState(tutorialMainState);

		// Root of the first-battle branch; the intro, answer, timer, combo, reward, combo-streak
		// and second-battle timer steps below are its children.
		TutorialFirstBattleMainState tutorialFirstBattleMainState = new TutorialFirstBattleMainState(tutorialMainState);
		TutorialFirstBattleBeginState tutorialFirstBattleBeginState = new TutorialFirstBattleBeginState(tutorialFirstBattleMainState);
		TutorialFirstBattleStoryIntro1 tutorialFirstBattleStoryIntro1 = new TutorialFirstBattleStoryIntro1(tutorialFirstBattleMainState);
		TutorialFirstBattleStoryIntro2 tutorialFirstBattleStoryIntro2 = new TutorialFirstBattleStoryIntro2(tutorialFirstBattleMainState);
		TutorialFirstBattleStoryIntro3 tutorialFirstBattleStoryIntro3 = new TutorialFirstBattleStoryIntro3(tutorialFirstBattleMainState);
		TutorialFirstBattleHeroChoiceState tutorialFirstBattleHeroChoiceState = new TutorialFirstBattleHeroChoiceState(tutorialFirstBattleMainState);
		TutorialFirstBattleBattleIntroState tutorialFirstBattleBattleIntroState = new TutorialFirstBattleBattleIntroState(tutorialFirstBattleMainState);

		TutorialFirstBattleAnswerIntro1 tutorialFirstBattleAnswerIntro1 = new TutorialFirstBattleAnswerIntro1(tutorialFirstBattleMainState);

		TutorialFirstBattleTimerIntro1 tutorialFirstBattleTimerIntro1 = new TutorialFirstBattleTimerIntro1(tutorialFirstBattleMainState);

		TutorialFirstBattleComboIntro1 tutorialFirstBattleComboIntro1 = new TutorialFirstBattleComboIntro1(tutorialFirstBattleMainState);
		TutorialFirstBattleComboIntro3 tutorialFirstBattleComboIntro3 = new TutorialFirstBattleComboIntro3(tutorialFirstBattleMainState);
		TutorialFirstBattleComboIntro2 tutorialFirstBattleComboIntro2 = new TutorialFirstBattleComboIntro2(tutorialFirstBattleMainState);
		TutorialFirstBattleComboIntro4 tutorialFirstBattleComboIntro4 = new TutorialFirstBattleComboIntro4(tutorialFirstBattleMainState);
		TutorialFirstBattleBattleReward tutorialFirstBattleBattleReward = new TutorialFirstBattleBattleReward(tutorialFirstBattleMainState);

        // These three also live under the first-battle branch, so their transitions to
        // TutorialIdleState leave that branch for the root's idle state.
        TutorialBattleComboStreakState1 tutorialBattleComboStreakState1 = new TutorialBattleComboStreakState1(tutorialFirstBattleMainState);
        TutorialBattleComboStreakState2 tutorialBattleComboStreakState2 = new TutorialBattleComboStreakState2(tutorialFirstBattleMainState);
        SecondBattleTimeChangeState secondBattlrTimeChangeState = new SecondBattleTimeChangeState(tutorialFirstBattleMainState);


		// Root of the main-menu branch; all tearmSet steps that follow are its children.
		TutorialMainMenuMain tutorialMainMenuMain = new TutorialMainMenuMain(tutorialMainState);
		TutorialMainMenutearmSet1 tutorialMainMenutearmSet1 = new TutorialMainMenutearmSet1(tutorialMainMenuMain);
		TutorialMainMenutearmSet2 tutorialMainMenutearmSet2 = new TutorialMainMenutearmSet2(tutorialMainMenuMain);
		TutorialMainMenutearmSet3 tutorialMainMenutearmSet3 = new TutorialMainMenutearmSet3(tutorialMainMenuMain);
		TutorialMainMenutearmSet4 tutorialMainMenutearmSet4 = new TutorialMainMenutearmSet4(tutorialMainMenuMain);
		TutorialMainMenutearmSet5 tutorialMainMenutearmSet5 = new TutorialMainMenutearmSet5(tutorialMainMenuMain);
		TutorialMainMenutearmSet6 tutorialMainMenutearmSet6 = new TutorialMainMenutearmSet6(tutorialMainMenuMain);
		TutorialMainMenutearmSet7 tutorialMainMenutearmSet7 = new TutorialMainMenutearmSet7(tutorialMainMenuMain);
		TutorialMainMenutearmSet8 tutorialMainMenutearmSet8 = new TutorialMainMenutearmSet8(tutorialMainMenuMain);
		TutorialMainMenutearmSet9 tutorialMainMenutearmSet9 = new TutorialMainMenutearmSet9(tutorialMainMenuMain);
		TutorialMainMenutearmSet10 tutorialMainMenutearmSet10 = new TutorialMainMenutearmSet10(tutorialMainMenuMain);
		TutorialMainMenutearmSet11 tutorialMainMenutearmSet11 = new TutorialMainMenutearmSet11(tutorialMainMenuMain);
		TutorialMainMenutearmSet12 tutorialMainMenutearmSet12 = new TutorialMainMenutearmSet12(tutorialMainMenuMain);
		TutorialMainMenutearmSet13 tutorialMainMenutearmSet13 = new TutorialMainMenutearmSet13(tutorialMainMenuMain);
		TutorialMainMenutearmSet14 tutorialMainMenutearmSet14 = new TutorialMainMenutearmSet14(tutorialMainMenuMain);
		TutorialMainMenutearmSet15 tutorialMainMenutearmSet15 = new TutorialMainMenutearmSet15(tutorialMainMenuMain);
		TutorialMainMenutearmSet16 tutorialMainMenutearmSet16 = new TutorialMainMenutearmSet16(tutorialMainMenuMain);



		TutorialMainMenutearmSet17 tutorialMainMenutearmSet17 = new TutorialMainMenutearmSet17(tutorialMainMenuMain);
		TutorialMainMenutearmSet18 tutorialMainMenutearmSet18 = new TutorialMainMenutearmSet18(tutorialMainMenuMain);

		// These include steps 36 to 40, whose transitions chain 36, 37 and 37_1 back to idle, and
		// 38, 39 and 40 back to idle.
		TutorialMainMenuTearmSet21 tutorialMainMenuTearmSet21 = new TutorialMainMenuTearmSet21(tutorialMainMenuMain);
		TutorialMainMenuTearmSet22 tutorialMainMenuTearmSet22 = new TutorialMainMenuTearmSet22(tutorialMainMenuMain);
		TutorialMainMenuTearmSet23 tutorialMainMenuTearmSet23 = new TutorialMainMenuTearmSet23(tutorialMainMenuMain);
		TutorialMainMenuTearmSet24 tutorialMainMenuTearmSet24 = new TutorialMainMenuTearmSet24(tutorialMainMenuMain);
		TutorialMainMenuTearmSet25 tutorialMainMenuTearmSet25 = new TutorialMainMenuTearmSet25(tutorialMainMenuMain);
		TutorialMainMenuTearmSet26 tutorialMainMenuTearmSet26 = new TutorialMainMenuTearmSet26(tutorialMainMenuMain);
		TutorialMainMenuTearmSet27 tutorialMainMenuTearmSet27 = new TutorialMainMenuTearmSet27(tutorialMainMenuMain);
		TutorialMainMenuTearmSet28 tutorialMainMenuTearmSet28 = new TutorialMainMenuTearmSet28(tutorialMainMenuMain);
		TutorialMainMenuTearmSet29 tutorialMainMenuTearmSet29 = new TutorialMainMenuTearmSet29(tutorialMainMenuMain);
		TutorialMainMenuTearmSet30 tutorialMainMenuTearmSet30 = new TutorialMainMenuTearmSet30(tutorialMainMenuMain);
		TutorialMainMenuTearmSet31 tutorialMainMenuTearmSet31 = new TutorialMainMenuTearmSet31(tutorialMainMenuMain);
		TutorialMainMenuTearmSet32 tutorialMainMenuTearmSet32 = new TutorialMainMenuTearmSet32(tutorialMainMenuMain);
		TutorialMainMenuTearmSet33 tutorialMainMenuTearmSet33 = new TutorialMainMenuTearmSet33(tutorialMainMenuMain);
		TutorialMainMenuTearmSet33_1 tutorialMainMenuTearmSet33_1 = new TutorialMainMenuTearmSet33_1(tutorialMainMenuMain);
		TutorialMainMenuTearmSet34 tutorialMainMenuTearmSet34 = new TutorialMainMenuTearmSet34(tutorialMainMenuMain);
		TutorialMainMenuTearmSet35 tutorialMainMenuTearmSet35 = new TutorialMainMenuTearmSet35(tutorialMainMenuMain);
		TutorialMainMenuTearmSet36 tutorialMainMenuTearmSet36 = new TutorialMainMenuTearmSet36(tutorialMainMenuMain);
		TutorialMainMenuTearmSet37 tutorialMainMenuTearmSet37 = new TutorialMainMenuTearmSet37(tutorialMainMenuMain);
		TutorialMainMenuTearmSet37_1 tutorialMainMenuTearmSet37_1 = new TutorialMainMenuTearmSet37_1(tutorialMainMenuMain);
		TutorialMainMenuTearmSet38 tutorialMainMenuTearmSet38 = new TutorialMainMenuTearmSet38(tutorialMainMenuMain);
		TutorialMainMenuTearmSet39 tutorialMainMenuTearmSet39 = new TutorialMainMenuTearmSet39(tutorialMainMenuMain);
        TutorialMainMenuTearmSet40 tutorialMainMenuTearmSet40 = new TutorialMainMenuTearmSet40(tutorialMainMenuMain);


		// Init runs only after every state exists, so the start state and every transition target
		// are already in the tree.
		mTutorialFSM.Init(tutorialIdleState);
	}

    void Update()
    {
        // Sends one UpdateEvent per rendered frame carrying that frame's delta. States such as
        // TutorialMainMenuTearmSet39 still read Time.deltaTime directly.
        mTutorialFSM.ProcessEvent(new UpdateEvent(isIngnoreTimeScale ? RealTime.deltaTime : Time.deltaTime));
    }
}
