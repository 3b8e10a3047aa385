using System;
using System.Collections.Generic;

namespace StateChart {
    /// <summary>
    /// Runs the state tree whose root is found from the state given to Init. The active states form
    /// one chain from the root down to the current state; events go to the current state and bubble
    /// outward while reactions return Forward. Posted events wait until the running Init, Transit or
    /// ProcessEvent has finished, or, when posted while idle, until the next ProcessEvent.
    /// </summary>
    public abstract class IStateMachine<HOST> where HOST : IStateMachine<HOST> {
        private IState<HOST> mRoot;
        private IState<HOST> mCurrent;
        private Queue<IEvent> mPosted = new Queue<IEvent>();
        // Greater than 0 while Init, Transit or ProcessEvent runs.
        private int mDepth;
        // Counts transits, so a transit interrupted by another one (made in OnEntry/OnExit) stops.
        private int mTransits;

        /// <summary>
        /// Enters the given state, its outer states outside-in first, then its InitState chain.
        /// </summary>
        public void Init(IState<HOST> state) {
            mRoot = state;
            while (mRoot.Outer != null) {
                mRoot = mRoot.Outer;
            }
            mCurrent = null;
            mDepth++;
            try {
                Enter(null, state, ++mTransits);
                Flush();
            }
            finally {
                mDepth--;
            }
        }

        /// <summary>
        /// Exits the active states below the common ancestor, innermost first, then enters the
        /// target's outer states below that ancestor, the target, and its InitState chain. A target
        /// already active is exited and entered again.
        /// </summary>
        public EResult Transit(Type stateType) {
            IState<HOST> target = Find(mRoot, stateType);
            if (target == null) {
                throw new ArgumentException("No state of type " + stateType + " was built for " + GetType());
            }
            int transit = ++mTransits;
            mDepth++;
            try {
                IState<HOST> ancestor = target.Outer;
                while (ancestor != null && !IsActive(ancestor)) {
                    ancestor = ancestor.Outer;
                }
                while (mCurrent != ancestor) {
                    IState<HOST> state = mCurrent;
                    mCurrent = state.Outer;
                    state.Exit((HOST)this);
                    if (transit != mTransits) {
                        break;
                    }
                }
                if (transit == mTransits) {
                    Enter(ancestor, target, transit);
                }
                Flush();
            }
            finally {
                mDepth--;
            }
            return EResult.None;
        }

        /// <summary>
        /// Handles the event now: the current state first, then its outer states while they return
        /// Forward.
        /// </summary>
        public void ProcessEvent(IEvent evt) {
            mDepth++;
            try {
                Flush();
                Dispatch(evt);
                Flush();
            }
            finally {
                mDepth--;
            }
        }

        public void PostEvent(IEvent evt) {
            mPosted.Enqueue(evt);
        }

        // Only the outermost call handles the queue, so a posted event never interrupts a handler.
        private void Flush() {
            if (mDepth != 1) {
                return;
            }
            while (mPosted.Count > 0) {
                Dispatch(mPosted.Dequeue());
            }
        }

        private void Dispatch(IEvent evt) {
            for (IState<HOST> state = mCurrent; state != null; state = state.Outer) {
                if (state.React((HOST)this, evt) != EResult.Forward) {
                    return;
                }
            }
        }

        private void Enter(IState<HOST> ancestor, IState<HOST> target, int transit) {
            List<IState<HOST>> path = new List<IState<HOST>>();
            for (IState<HOST> state = target; state != ancestor; state = state.Outer) {
                path.Insert(0, state);
            }
            foreach (IState<HOST> state in path) {
                if (!EnterOne(state, transit)) {
                    return;
                }
            }
            while (mCurrent.InitState != null) {
                if (!EnterOne(mCurrent.InitState, transit)) {
                    return;
                }
            }
        }

        // The state is current during its own OnEntry; false when OnEntry made another transit.
        private bool EnterOne(IState<HOST> state, int transit) {
            mCurrent = state;
            state.Entry((HOST)this);
            return transit == mTransits;
        }

        private bool IsActive(IState<HOST> state) {
            for (IState<HOST> active = mCurrent; active != null; active = active.Outer) {
                if (active == state) {
                    return true;
                }
            }
            return false;
        }

        private static IState<HOST> Find(IState<HOST> state, Type stateType) {
            if (state == null || state.GetType() == stateType) {
                return state;
            }
            foreach (IState<HOST> sub in state.SubStates) {
                IState<HOST> found = Find(sub, stateType);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }
    }
}
