/*
 * Waits for the payment outcome, which arrives as events from the Android namespace. Each failure
 * kind (fail, cancel, timeout and incomplete information) prints the event's name and Msg and
 * posts ShoppingFailEvent, which ShoppingMainState turns into a return to idle. The success
 * reaction prints in the same way but posts no event from here.
 */
using StateChart;

public class ShoppingSDKServerState : StateChart.IState<ShoppingStateMachine>
{
	public ShoppingSDKServerState (StateChart.IState<ShoppingStateMachine> outer) : base(outer)
    {
		Bind(typeof(Android.ShoppingPaymentSuccessEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ReactForSuccess));
		Bind(typeof(Android.ShoppingPaymentFailEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ReactForFail));
		Bind(typeof(Android.ShoppingPaymentCancelEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ReactForCancel));
		Bind(typeof(Android.ShoppingPaymentTimeoutEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ReactForTimeOut));
		Bind(typeof(Android.ShoppingPaymentInforIncompleteEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ReactForIncomplete));
		Bind(typeof(UpdateEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(Update));
    }
    
	/// <summary>
	/// Entry only logs; after that the state acts only when one of the bound payment events
	/// arrives.
	/// </summary>
	protected override void OnEntry (ShoppingStateMachine fsm)
    {
		GameApplication.Instance.Log("ShoppingSDKServerState");
    }

	protected override void OnExit (ShoppingStateMachine fsm)
    {

    }
    
	public StateChart.EResult Update (ShoppingStateMachine fsm, StateChart.IEvent ievt)
    {
		return StateChart.EResult.Forward;
    }

	/// <summary>
	/// Prints the payment result and returns Forward; no follow-up event is posted by this method.
	/// </summary>
	public StateChart.EResult ReactForSuccess (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		Android.ShoppingPaymentSuccessEvent evt = ievt as Android.ShoppingPaymentSuccessEvent;
		GameApplication.Instance.Print(evt.name + ": " + evt.Msg, false);
		return StateChart.EResult.Forward;
	}

	/// <summary>
	/// The fail, cancel, timeout and incomplete reactions differ only in the event type they cast
	/// to. Each relies on its binding to deliver that type, because the cast result is used at
	/// evt.name without a null check.
	/// </summary>
	public StateChart.EResult ReactForFail (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		Android.ShoppingPaymentFailEvent evt = ievt as Android.ShoppingPaymentFailEvent;
		GameApplication.Instance.Print(evt.name + ": " + evt.Msg, false);
		fsm.PostEvent(new ShoppingFailEvent());
		return StateChart.EResult.Forward;
	}

	public StateChart.EResult ReactForCancel (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		Android.ShoppingPaymentCancelEvent evt = ievt as Android.ShoppingPaymentCancelEvent;
		GameApplication.Instance.Print(evt.name + ": " + evt.Msg, false);
		fsm.PostEvent(new ShoppingFailEvent());
		return StateChart.EResult.Forward;
	}

	public StateChart.EResult ReactForTimeOut (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		Android.ShoppingPaymentTimeoutEvent evt = ievt as Android.ShoppingPaymentTimeoutEvent;
		GameApplication.Instance.Print(evt.name + ": " + evt.Msg, false);
		fsm.PostEvent(new ShoppingFailEvent());
		return StateChart.EResult.Forward;
	}

	public StateChart.EResult ReactForIncomplete (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		Android.ShoppingPaymentInforIncompleteEvent evt = ievt as Android.ShoppingPaymentInforIncompleteEvent;
		GameApplication.Instance.Print(evt.name + ": " + evt.Msg, false);
		fsm.PostEvent(new ShoppingFailEvent());
		return StateChart.EResult.Forward;
	}
}
