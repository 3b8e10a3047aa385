/*
 * First WP8 step: entry posts ShoppingRequestProductDataRecieveEvent, and the state's own binding
 * transits to WP8.ShoppingPurchaseProductState. That state posts its own finish event in turn, so
 * the WP8 chain runs request, purchase, then save without waiting on any outside result.
 */
using StateChart;

namespace WP8
{
	public class ShoppingRequestProductDataState: StateChart.IState<ShoppingStateMachine>
	{
		public ShoppingRequestProductDataState(StateChart.IState<ShoppingStateMachine> outer) : base(outer)
		{
			Bind(typeof(UpdateEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(Update));
			Bind(typeof(ShoppingRequestProductDataRecieveEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ShoppingRequestProductDataRecieve));
		}
		
		protected override void OnEntry (ShoppingStateMachine fsm)
		{
			fsm.PostEvent(new ShoppingRequestProductDataRecieveEvent());
		}
	
		protected override void OnExit (ShoppingStateMachine fsm)
		{

		}
	
		/// <summary>
		/// Does no per-update work and only returns Forward.
		/// </summary>
		public StateChart.EResult Update(ShoppingStateMachine fsm, StateChart.IEvent evt)
		{
			return StateChart.EResult.Forward;
		}
		
		public StateChart.EResult ShoppingRequestProductDataRecieve(ShoppingStateMachine fsm, StateChart.IEvent evt)
		{
			ShoppingRequestProductDataRecieveEvent dataRecieveEvent = evt as ShoppingRequestProductDataRecieveEvent;
			return fsm.Transit(typeof(ShoppingPurchaseProductState));
		}
	}
}
