/*
 * State machine for the word-attack animation. It holds the WordAttackAnimController that its
 * states write to, such as the idle state's srcLabel, and a flying delay time starting at 0.
 */
using UnityEngine;
using StateChart;

public class WordAnimStateMachine : IStateMachine<WordAnimStateMachine>
{
    private WordAttackAnimController mWordAnimController;
    private float mFlyingDelayTime = 0.0f;
	public WordAnimStateMachine()
    {
    }

    public WordAttackAnimController wordAnimController
    {
        get { return mWordAnimController; }
        set { mWordAnimController = value; }
    }

	public float flyingDelayTime
	{
		get { return mFlyingDelayTime; }
		set { mFlyingDelayTime = value; }
	}
}
