/*
 * The order request state of the Android SDK sub-chart, plus two marker events. On entry it posts
 * the success event at once, and RequestOrderSuccess turns that into a transit to the pay state.
 * Only the success event is bound here. Update adds the frame time to a timer that OnExit resets
 * to zero.
 */
using UnityEngine;

using anysdk;

namespace Android
{
    public class AnySDKRequestOrderSuccessEvent : StateChart.IEvent
    {
    }

    public class AnySDKRequestOrderFailEvent : StateChart.IEvent
    {
    }

    public class ShoppingRequestOrderState : StateChart.IState<ShoppingStateMachine>
    {
        private float time = 0.0f;

        public ShoppingRequestOrderState(StateChart.IState<ShoppingStateMachine> outer) : base(outer) 
        {
            Bind(typeof(UpdateEvent), new StateChart.Reaction<ShoppingStateMachine, StateChart.IEvent>(this.Update));
            Bind(typeof(AnySDKRequestOrderSuccessEvent), new StateChart.Reaction<ShoppingStateMachine, StateChart.IEvent>(this.RequestOrderSuccess));
        }

        protected override void OnEntry(ShoppingStateMachine fsm)
        {
            // Nothing is awaited before this post, so the state passes straight on to
            // ShoppingPayProductState when the event is handled.
            fsm.PostEvent(new AnySDKRequestOrderSuccessEvent());
        }

        protected override void OnExit(ShoppingStateMachine fsm)
        {
            time = 0.0f;
        }

        public StateChart.EResult Update(ShoppingStateMachine fsm, StateChart.IEvent evt)
        {
            UpdateEvent e = evt as UpdateEvent;
            // The cast is not checked, so this handler relies on being bound only to UpdateEvent,
            // as the constructor does.
            time += e.Elapse;

            if (time > 30)
            {
            }

            return StateChart.EResult.Forward;
        }

        public StateChart.EResult RequestOrderSuccess(ShoppingStateMachine fsm, StateChart.IEvent evt)
        {
            return fsm.Transit(typeof(Android.ShoppingPayProductState));
        }
    }
}
