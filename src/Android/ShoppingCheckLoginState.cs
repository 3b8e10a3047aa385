/*
 * The entry state of the Android SDK sub-chart. On entry it logs whether the SDK toolkit reported
 * a successful init, then posts an event that ToOrder turns into a transit to the order request
 * state, without waiting on any result. Per-frame updates are returned as Forward.
 */
using UnityEngine;

using anysdk;

namespace Android
{
    public class ShoppingToOrderEvent : StateChart.IEvent
    {
    }

    public class ShoppingCheckLoginState : StateChart.IState<ShoppingStateMachine>
    {
        private float time = 0.0f;

        public ShoppingCheckLoginState(StateChart.IState<ShoppingStateMachine> outer) : base(outer) 
        {
            Bind(typeof(UpdateEvent), new StateChart.Reaction<ShoppingStateMachine, StateChart.IEvent>(this.Update));
            Bind(typeof(ShoppingToOrderEvent), new StateChart.Reaction<ShoppingStateMachine, StateChart.IEvent>(this.ToOrder));
        }

        protected override void OnEntry(ShoppingStateMachine fsm)
        {
            GameApplication.Instance.Log("anysdk init: " + AnySDKToolKit.Instance.InitSuccess);

            // ToOrder answers this event through the binding made in the constructor, so entering
            // this state leads on to ShoppingRequestOrderState.
            fsm.PostEvent(new ShoppingToOrderEvent());
        }

        protected override void OnExit(ShoppingStateMachine fsm)
        {
            time = 0.0f;
        }

        public StateChart.EResult Update(ShoppingStateMachine fsm, StateChart.IEvent evt)
        {
            // Returns Forward for every UpdateEvent, so this state does no per-frame work of its
            // own.
            return StateChart.EResult.Forward;
        }

        public StateChart.EResult ToOrder(ShoppingStateMachine fsm, StateChart.IEvent evt)
        {
            return fsm.Transit(typeof(Android.ShoppingRequestOrderState));
        }
    }
}
