/*
 * Handles the end of a purchase: ShoppingFailEvent and ShoppingSuccessEvent each hide the loading
 * popup and transit back to ShoppingIdleState. Among the shown states only this one binds these
 * two events, which ShoppingMonthState, ShoppingSDKServerState and ShoppingSaveLocalServerState
 * post.
 */
using StateChart;

public class ShoppingMainState : StateChart.IState<ShoppingStateMachine>
{
	public ShoppingMainState (StateChart.IState<ShoppingStateMachine> outer) : base(outer)
	{
		Bind (typeof(UpdateEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent> (Update));
		Bind (typeof(ShoppingFailEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent> (ShoppingFail));
		Bind (typeof(ShoppingSuccessEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent> (ShoppingSuccess));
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
    /// Reached after a refused time-card purchase or a failed, cancelled, timed-out or incomplete
    /// payment; it logs through Debug.Log instead of the game log.
    /// </summary>
    public EResult ShoppingFail(ShoppingStateMachine fsm, IEvent ievt)
    {
		UnityEngine.Debug.Log("shop fail. enter ShoppingIdleState");
		GameLoadingPopupManager.Instance.HideLoadingPopup();
        return fsm.Transit(typeof(ShoppingIdleState));
    }

    public EResult ShoppingSuccess(ShoppingStateMachine fsm, IEvent ievt)
    {
		GameLoadingPopupManager.Instance.HideLoadingPopup();
		
		GameApplication.Instance.Log("ShoppingSuccess to ShoppingIdleState");
		return fsm.Transit(typeof(ShoppingIdleState));
    }
}
