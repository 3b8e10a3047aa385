/*
 * WP8 purchase step that completes at once: entry logs and posts a
 * ShoppingFinishPurchaseSuccessEvent, and the state's binding for that event transits to
 * ShoppingSaveLocalServerState, so no store call happens in this state.
 */
using System;
using StateChart;
using UnityEngine;

namespace WP8
{
	public class ShoppingPurchaseProductState : StateChart.IState<ShoppingStateMachine>
	{
		public ShoppingPurchaseProductState(StateChart.IState<ShoppingStateMachine> outer) : base(outer)
		{
			Bind(typeof(UpdateEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(Update));
			// Inside namespace WP8 this type resolves to WP8.ShoppingFinishPurchaseSuccessEvent,
			// not the IOS one.
			Bind(typeof(ShoppingFinishPurchaseSuccessEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(PurchaseSuccess));
		}
		
		protected override void OnEntry (ShoppingStateMachine fsm)
		{
			Debug.Log("--ShoppingPurchaseProductState begin--");
			fsm.PostEvent(new ShoppingFinishPurchaseSuccessEvent());
		}
		
		protected override void OnExit (ShoppingStateMachine fsm)
		{
		
		}
		
		private void ReactShoppingCallback (string receipt, System.Exception error)
		{

		}
		
		public StateChart.EResult Update(ShoppingStateMachine fsm, StateChart.IEvent evt)
		{
			return StateChart.EResult.Forward;
		}
		
		public StateChart.EResult PurchaseSuccess(ShoppingStateMachine fsm, StateChart.IEvent evt)
		{
			return fsm.Transit(typeof(ShoppingSaveLocalServerState));
		}
	}
}
