using System;
using System.Collections.Generic;

namespace StateChart {
    /// <summary>
    /// A state of a hierarchical machine. It hangs under the outer state given to its constructor
    /// (null makes it the root) and reacts to events bound by their runtime type.
    /// </summary>
    public abstract class IState<FSM> where FSM : IStateMachine<FSM> {
        private IState<FSM> mOuter;
        private IState<FSM> mInitState;
        private List<IState<FSM>> mSubStates = new List<IState<FSM>>();
        private Dictionary<Type, IReaction> mReactions = new Dictionary<Type, IReaction>();

        protected IState(IState<FSM> outer) {
            mOuter = outer;
            if (outer != null) {
                outer.mSubStates.Add(this);
                // The first child built is entered with its parent unless InitState is set.
                if (outer.mInitState == null) {
                    outer.mInitState = this;
                }
            }
        }

        /// <summary>
        /// The sub-state entered when this state is entered; null for a leaf.
        /// </summary>
        public IState<FSM> InitState {
            get { return mInitState; }
            set { mInitState = value; }
        }

        internal IState<FSM> Outer {
            get { return mOuter; }
        }

        internal List<IState<FSM>> SubStates {
            get { return mSubStates; }
        }

        protected virtual void OnEntry(FSM fsm) {
        }

        protected virtual void OnExit(FSM fsm) {
        }

        /// <summary>
        /// Binds a reaction to an event type; a later bind of the same type replaces it.
        /// </summary>
        protected void Bind(Type eventType, Reaction<FSM, IEvent> reaction) {
            mReactions[eventType] = new CReaction<FSM>(reaction);
        }

        internal void Entry(FSM fsm) {
            OnEntry(fsm);
        }

        internal void Exit(FSM fsm) {
            OnExit(fsm);
        }

        /// <summary>
        /// An event with no reaction here is forwarded to the outer state.
        /// </summary>
        internal EResult React(FSM fsm, IEvent evt) {
            IReaction reaction;
            if (mReactions.TryGetValue(evt.type, out reaction)) {
                return reaction.Execute(fsm, evt);
            }
            return EResult.Forward;
        }
    }
}
