/*
 * Checks a hierarchical state machine by having every state log entry, exit and handled events
 * into Log and comparing that log with the expected order. Build nests A1 and A2 under A, B1 and
 * B2 under B, and both A and B under Root; tests cover transition exit and entry order, outward
 * bubbling of forwarded or unhandled events, and when posted events run.
 */
using System.Collections.Generic;
using StateChart;
using Xunit;

// The state chart rules the game flow rests on: entry/exit order, bubbling, posted events.
public class StateChartTests
{
    class Machine : IStateMachine<Machine>
    {
        public List<string> Log = new List<string>();
    }

    class Ping : IEvent { }
    class Pong : IEvent { }
    class Later : IEvent { }
    class GoB1 : IEvent { }

    /// <summary>
    /// Base for every test state: entry and exit are logged as +Name and -Name, and Note logs
    /// Event@State before returning the chosen result, so each handler that runs shows in Log.
    /// </summary>
    class Recorder : IState<Machine>
    {
        public Recorder(IState<Machine> outer) : base(outer) { }
        protected override void OnEntry(Machine fsm) { fsm.Log.Add("+" + GetType().Name); }
        protected override void OnExit(Machine fsm) { fsm.Log.Add("-" + GetType().Name); }
        protected EResult Note(Machine fsm, IEvent evt, EResult result)
        {
            fsm.Log.Add(evt.GetType().Name + "@" + GetType().Name);
            return result;
        }
    }

    class Root : Recorder
    {
        public Root(IState<Machine> outer) : base(outer)
        {
            Bind(typeof(Ping), (fsm, evt) => Note(fsm, evt, EResult.None));
            Bind(typeof(Pong), (fsm, evt) => Note(fsm, evt, EResult.None));
            // Bound at the root, GoB1 reaches here from any substate that lacks its own reaction
            // to it.
            Bind(typeof(GoB1), (fsm, evt) => fsm.Transit(typeof(B1)));
        }
    }
    class A : Recorder
    {
        public A(IState<Machine> outer) : base(outer) { Bind(typeof(Pong), (fsm, evt) => Note(fsm, evt, EResult.None)); }
    }
    class A1 : Recorder
    {
        public bool PostOnEntry;
        public A1(IState<Machine> outer) : base(outer)
        {
            // Forward lets Ping continue past A1 to outer states after it is logged here.
            Bind(typeof(Ping), (fsm, evt) => Note(fsm, evt, EResult.Forward));
            Bind(typeof(Later), (fsm, evt) => Note(fsm, evt, EResult.None));
        }
        protected override void OnEntry(Machine fsm)
        {
            base.OnEntry(fsm);
            // The posted GoB1 must not run until Init has finished entering A1; the boot test
            // expects its exits only after +A1.
            if (PostOnEntry) fsm.PostEvent(new GoB1());
        }
    }
    class A2 : Recorder
    {
        public A2(IState<Machine> outer) : base(outer)
        {
            Bind(typeof(Ping), (fsm, evt) =>
            {
                // Later is queued before the transition, yet the test expects it handled by A1,
                // after A2 has exited.
                fsm.PostEvent(new Later());
                fsm.Log.Add("posted");
                return fsm.Transit(typeof(A1));
            });
        }
    }
    class B : Recorder { public B(IState<Machine> outer) : base(outer) { } }
    class B1 : Recorder { public B1(IState<Machine> outer) : base(outer) { } }
    class B2 : Recorder { public B2(IState<Machine> outer) : base(outer) { } }

    static Machine Build(out A1 a1, out A2 a2)
    {
        Root root = new Root(null);
        A a = new A(root);
        a1 = new A1(a);
        a2 = new A2(a);
        B b = new B(root);
        new B1(b);
        // B1 is created but B2 is set as B's initial state, so a Transit to B ends in B2.
        b.InitState = new B2(b);
        return new Machine();
    }

    [Fact]
    public void TransitExitsUpToTheCommonAncestorThenEntersDownTheInitStates()
    {
        A1 a1; A2 a2;
        Machine m = Build(out a1, out a2);
        m.Init(a1);
        Assert.Equal(new[] { "+Root", "+A", "+A1" }, m.Log);

        m.Log.Clear();
        m.Transit(typeof(B));
        Assert.Equal(new[] { "-A1", "-A", "+B", "+B2" }, m.Log);

        m.Log.Clear();
        m.Transit(typeof(B1));
        // B is the common ancestor, so only B2 exits before B1 enters; B itself is neither exited
        // nor re-entered.
        Assert.Equal(new[] { "-B2", "+B1" }, m.Log);
    }

    [Fact]
    public void ForwardAndUnboundEventsBubbleOutwardUntilAReactionStops()
    {
        A1 a1; A2 a2;
        Machine m = Build(out a1, out a2);
        m.Init(a1);
        m.Log.Clear();

        m.ProcessEvent(new Ping());   // A1 forwards, A has no reaction, Root stops it
        m.ProcessEvent(new Pong());   // A1 has no reaction, A stops it before Root
        Assert.Equal(new[] { "Ping@A1", "Ping@Root", "Pong@A" }, m.Log);
    }

    [Fact]
    public void PostedEventsRunAfterTheCurrentEventAndAfterInit()
    {
        A1 a1; A2 a2;
        Machine m = Build(out a1, out a2);
        m.Init(a2);
        m.Log.Clear();

        m.ProcessEvent(new Ping());   // A2 posts Later, then transits to A1, which handles Later
        Assert.Equal(new[] { "posted", "-A2", "+A1", "Later@A1" }, m.Log);

        Machine boot = Build(out a1, out a2);
        a1.PostOnEntry = true;        // as GameInitState posts from OnEntry during Init
        boot.Init(a1);
        Assert.Equal(new[] { "+Root", "+A", "+A1", "-A1", "-A", "+B", "+B1" }, boot.Log);
    }
}
