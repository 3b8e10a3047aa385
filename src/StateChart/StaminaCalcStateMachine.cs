/*
 * Tracks stamina recovery as a state machine: one point per 300 seconds, up to the player's
 * Stamina cap. The global state passes updates on, and on StaminaCalcOnEnterGameEvent it moves to
 * the main state. On entry the main state credits the time since LastRecoverTime, then adds
 * elapsed seconds on each UpdateEvent. Pause events record server time and the pause-to-resume
 * event credits the gap. A display event pushes the countdown and stamina to a HeaderControl. The
 * file also holds the StateChart event base class and a typed reaction wrapper.
 */
using System;


using StateChart;

public class StaminaCalcDisplayEvent : IEvent
{
    public HeaderControl headerControl;
    public StaminaCalcDisplayEvent(HeaderControl header)
    {
        headerControl = header;
    }
}

public class StaminaCalcPauseToResumeEvent : IEvent
{
    public StaminaCalcPauseToResumeEvent()
    {

    }
}

public class StaminaCalcOnEnterGameEvent : IEvent
{
    public StaminaCalcOnEnterGameEvent()
    {

    }
}

public class StaminaCalcOnPauseEvent : IEvent
{
    public StaminaCalcOnPauseEvent()
    {

    }
}

public class StaminaCalcOnResumeEvent : IEvent
{
    public HeaderControl headerControl;
    public StaminaCalcOnResumeEvent(HeaderControl header)
    {
        headerControl = header;
    }
}

public class StaminaCalcStateMachine : IStateMachine<StaminaCalcStateMachine>
{

}

public class StaminaCalcGlobalState : IState<StaminaCalcStateMachine>
{
    public StaminaCalcGlobalState(IState<StaminaCalcStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
        Bind(typeof(StaminaCalcOnEnterGameEvent), StartCalcing);
    }

    protected override void OnEntry(StaminaCalcStateMachine fsm)
    {

    }

    protected override void OnExit(StaminaCalcStateMachine fsm)
    {

    }

    private EResult Update(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;

        return EResult.Forward;
    }

    private EResult StartCalcing(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        return fsm.Transit(typeof(StaminaCalcMainState));
    }
}

public class StaminaCalcIdleState : IState<StaminaCalcStateMachine>
{
    public StaminaCalcIdleState(IState<StaminaCalcStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
    }

    protected override void OnEntry(StaminaCalcStateMachine fsm)
    {

    }

    protected override void OnExit(StaminaCalcStateMachine fsm)
    {

    }

    private EResult Update(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;

        return EResult.Forward;
    }
}

public class StaminaCalcMainState : IState<StaminaCalcStateMachine>
{
    /// <summary>
    /// Seconds counted toward the next point, kept between 0 and about 300 by the methods below.
    /// </summary>
    float timeFromLastRecovered = 0;

    float currentRefreshTime = 0;

    /// <summary>
    /// Set when the state is built, so a resume with no earlier pause measures from that moment.
    /// </summary>
    DateTime pauseTimeRecorder = ServerTime.GetNewTime().Now;

    public StaminaCalcMainState(IState<StaminaCalcStateMachine> outer)
        : base(outer)
    {
        Bind(typeof(UpdateEvent), Update);
        Bind(typeof(StaminaCalcDisplayEvent), DisplayStamina);
        Bind(typeof(StaminaCalcOnPauseEvent), OnPuase);
        Bind(typeof(StaminaCalcOnResumeEvent), OnResume);
        Bind(typeof(StaminaCalcPauseToResumeEvent), CalcPauseToResumeEslapse);
    }

    protected override void OnEntry(StaminaCalcStateMachine fsm)
    {
      
        CalcStaminaOnEnterGame();
    }

    protected override void OnExit(StaminaCalcStateMachine fsm)
    {

    }

    private EResult Update(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        UpdateEvent evt = ievt as UpdateEvent;

        // evt is not checked for null here, so only UpdateEvent instances may reach this handler.
        CheckRefreshTime(evt.Elapse);

        return EResult.Forward;
    }

    private EResult OnPuase(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        pauseTimeRecorder = ServerTime.GetNewTime().Now;


        return EResult.Forward;
    }

    private EResult OnResume(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        StaminaCalcOnResumeEvent evt = ievt as StaminaCalcOnResumeEvent;

        evt.headerControl.LoadServerTime();

        return EResult.Forward;
    }

    /// <summary>
    /// When stamina is not full, the pause length is added to the partial period and credited
    /// again. For example, 120 s already counted plus a 500 s pause gives 620 s: 2 points, with 20
    /// s left over.
    /// </summary>
    private EResult CalcPauseToResumeEslapse(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        GameManager gm = GameManager.GetInstance();
        if (!IsStaminaFull())
        {
            TimeSpan spanTime = ServerTime.GetNewTime().Now.Subtract(pauseTimeRecorder);
            float elspaeTime = (float)spanTime.TotalSeconds;

            timeFromLastRecovered += elspaeTime;

            CalcStaminaOnEnterGame(timeFromLastRecovered);


        }

        return EResult.Forward;
    }

    private EResult DisplayStamina(StaminaCalcStateMachine fsm, IEvent ievt)
    {
        StaminaCalcDisplayEvent evt = ievt as StaminaCalcDisplayEvent;



        // Shows the seconds left in the current period: with 180.7 s counted, (int) gives 180, so
        // 120 is shown.
        evt.headerControl.SetStaminaRefreshTime(300 - (int)timeFromLastRecovered);
        evt.headerControl.SetStamina(GameManager.GetInstance().CurrentPlayer.CurrentStamina, GameManager.GetInstance().CurrentPlayer.Stamina);
        return EResult.Forward;
    }

    private void CalcStaminaOnEnterGame()
    {
        GameManager gm = GameManager.GetInstance();

        TimeSpan spanTime = ServerTime.GetNewTime().Now.Subtract(gm.CurrentPlayer.LastRecoverTime);
        timeFromLastRecovered = (float)spanTime.TotalSeconds;

        CalcStaminaOnEnterGame(timeFromLastRecovered);
    }

    /// <summary>
    /// A negative elapsed time, where server time is earlier than LastRecoverTime, resets the clock
    /// to now. For example, 650 s gives 2 points and leaves 50 s, which becomes 0 if stamina is
    /// then full.
    /// </summary>
    private void CalcStaminaOnEnterGame(float timefromlastrecovered)
    {
        GameManager gm = GameManager.GetInstance();

        timeFromLastRecovered = timefromlastrecovered;

        if (timeFromLastRecovered < 0)
        {
            gm.CurrentPlayer.LastRecoverTime = ServerTime.GetNewTime().Now;
            timeFromLastRecovered = 0;
        }

        int recoverPoint = GetRecoverPointByEslapseTime(timeFromLastRecovered);

        AddToPlayerStamina(recoverPoint);

        timeFromLastRecovered %= 300;

        if (IsStaminaFull())
        {
            timeFromLastRecovered = 0;

        }
    }

    /// <summary>
    /// A point is added only when the count goes above 300. Any seconds past 300 are then dropped,
    /// not carried over. While stamina is full, LastRecoverTime is kept at the current server time.
    /// </summary>
    private void CheckRefreshTime(float timeEslapse)
    {
        GameManager gm = GameManager.GetInstance();

        timeFromLastRecovered += timeEslapse;

        if (timeFromLastRecovered > 300)
        {
            AddToPlayerStamina(1);

            timeFromLastRecovered = 0;
            gm.CurrentPlayer.LastRecoverTime = ServerTime.GetNewTime().Now;
        }

        if (IsStaminaFull())
        {
            gm.CurrentPlayer.LastRecoverTime = ServerTime.GetNewTime().Now;
        }

    }

    private int GetRecoverPointByEslapseTime(float timeEslapse)
    {
        // The cast applies before the division, so the integer result drops the fraction: 599.9
        // becomes 599, and 599 / 300 is 1.
        return (int)timeEslapse / 300;
    }

    /// <summary>
    /// Clamps to the Stamina cap. For example, 8 + 3 with a cap of 10 gives 10, and a value already
    /// above the cap is lowered to it. LastRecoverTime moves only when at least one point is given.
    /// </summary>
    private void AddToPlayerStamina(int recoverPoint)
    {
        GameManager gm = GameManager.GetInstance();

        int deltaStamina = gm.CurrentPlayer.CurrentStamina + recoverPoint;
        if (deltaStamina >= gm.CurrentPlayer.Stamina)
        {
            gm.CurrentPlayer.CurrentStamina = gm.CurrentPlayer.Stamina;
        }
        else
        {
            gm.CurrentPlayer.CurrentStamina = deltaStamina;
        }

        if (recoverPoint > 0)
        {
            gm.CurrentPlayer.LastRecoverTime = ServerTime.GetNewTime().Now;
        }
    }

    private bool IsStaminaFull()
    {
        GameManager gm = GameManager.GetInstance();

        return gm.CurrentPlayer.CurrentStamina >= gm.CurrentPlayer.Stamina;
    }
}

namespace StateChart
{
    /// <summary>
    /// type is the runtime type of the event, and name is that type's full name as a string.
    /// </summary>
    public class IEvent
    {
        public IEvent()
        {

        }

        public Type type
        {
            get { return this.GetType(); }

        }
        public string name
        { get { return this.type.ToString(); } }
    }

    /// <summary>
    /// Wraps a reaction written for one machine type. Execute casts through object so the generic F
    /// can become FSM; passing a machine of another type throws InvalidCastException.
    /// </summary>
    public class CReaction<FSM> : IReaction
    {
        Reaction<FSM, IEvent> reaction;
        public CReaction(Reaction<FSM, IEvent> reaction_)
        {
            reaction = reaction_;
        }

        public EResult Execute<F>(F fsm_, IEvent evt)
        {
            return reaction((FSM)(object)fsm_, evt);
        }
    }
}
