/*
 * Resting state that starts a purchase when a ShoppingEvent arrives.
 */
using UnityEngine;
using StateChart;
public class ShoppingIdleState : StateChart.IState<ShoppingStateMachine>
{

	public ShoppingIdleState (StateChart.IState<ShoppingStateMachine> outer) : base(outer)
	{
		Bind (typeof(UpdateEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent> (Update));
		Bind (typeof(ShoppingEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent> (Shopping));
	}

	protected override void OnEntry (ShoppingStateMachine fsm)
	{

	}

	protected override void OnExit (ShoppingStateMachine fsm)
	{

	}

	public StateChart.EResult Update (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		return StateChart.EResult.Forward;
	}

	/// <summary>
	/// Stores the event's product on both the machine and the shop UI; the machine's copy is what
	/// the save state later reads and clears. Products that PurchaseTable marks as time-card
	/// rewards go to ShoppingMonthState for the active-card check, and all others go to
	/// ShoppingDiamondState.
	/// </summary>
	public StateChart.EResult Shopping (ShoppingStateMachine fsm, StateChart.IEvent ievt)
    {
		GameApplication.Instance.Log("ShoppingIdleState.Shopping");
		ShoppingEvent shoppingEvent = ievt as ShoppingEvent;
		fsm.productItem = shoppingEvent.productItem;
		fsm.shopSystemUIScript.curProductItem = shoppingEvent.productItem;
		if (PurchaseTable.Instance.IsTimeCardReward(shoppingEvent.productItem.internal_id))
			return fsm.Transit(typeof(ShoppingMonthState));
		else
			return fsm.Transit(typeof(ShoppingDiamondState));
    }
}
