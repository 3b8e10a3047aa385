/*
 * Checks a time-card purchase before payment. On entry it refuses with a tip and a
 * ShoppingFailEvent when the player already has an active month, season or half-year card;
 * otherwise it posts ShoppingSDKServerEvent, whose binding transits to ShoppingSDKServerState.
 */
using StateChart;

public class ShoppingMonthState : StateChart.IState<ShoppingStateMachine>
{
	public ShoppingMonthState (StateChart.IState<ShoppingStateMachine> outer) : base(outer)
	{
		Bind(typeof(ShoppingSDKServerEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(ToSDKServerState));
	}

	protected override void OnEntry (ShoppingStateMachine fsm)
    {
		GameApplication.Instance.Log("ShoppingMonthState");
		GameManager gameManager = GameManager.GetInstance();
		// The loading popup is hidden only when HasTimeCardReward is true; otherwise it is left as
		// it is.
		if (gameManager.CurrentPlayer.HasTimeCardReward())
			GameLoadingPopupManager.Instance.HideLoadingPopup();
		// Checked in the order month, season, half-year; the first match shows its tip, posts the
		// failure and returns, so at most one tip appears and the payment step is skipped.
		if (gameManager.CurrentPlayer.HasMonthReward())
		{
			GameLoadingPopupManager.Instance.ShowTipAlone("你的月卡还在有效期哦",null, null, GameLoadingPopup.ButtonStyle.OK);
			fsm.PostEvent(new ShoppingFailEvent());
			return;
		}
		else if (gameManager.CurrentPlayer.HasSeasonReward())
		{
			GameLoadingPopupManager.Instance.ShowTipAlone("你的季卡还在有效期哦",null, null, GameLoadingPopup.ButtonStyle.OK);
			fsm.PostEvent(new ShoppingFailEvent());
			return;
		}
		else if (gameManager.CurrentPlayer.HasHalfYearReward())
		{
			GameLoadingPopupManager.Instance.ShowTipAlone("你的半年卡还在有效期哦",null, null, GameLoadingPopup.ButtonStyle.OK);
			fsm.PostEvent(new ShoppingFailEvent());
			return;
		}
		fsm.PostEvent(new ShoppingSDKServerEvent());
    }

	protected override void OnExit (ShoppingStateMachine fsm)
    {

    }

	public StateChart.EResult ToSDKServerState (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		return fsm.Transit(typeof(ShoppingSDKServerState));
	}
}
