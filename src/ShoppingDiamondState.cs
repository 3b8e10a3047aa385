/*
 * Entering this state posts a ShoppingSDKServerEvent to the machine, and the state's own binding
 * for that event transits to ShoppingSDKServerState, so a diamond purchase passes through here on
 * its way to the payment step.
 */
using StateChart;
using UnityEngine;

public class ShoppingDiamondState : StateChart.IState<ShoppingStateMachine>
{
	public ShoppingDiamondState (StateChart.IState<ShoppingStateMachine> outer) : base(outer)
	{
		Bind(typeof(ShoppingSDKServerEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ToSDKServerState));
	}
	
	protected override void OnEntry (ShoppingStateMachine fsm)
	{
		fsm.PostEvent(new ShoppingSDKServerEvent());
	}
	
	protected override void OnExit (ShoppingStateMachine fsm)
	{

	}

	public StateChart.EResult ToSDKServerState(ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		return fsm.Transit(typeof(ShoppingSDKServerState));
	}
}
