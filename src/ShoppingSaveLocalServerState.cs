/*
 * Saves a completed purchase and grants its rewards. Entry hands the machine's productItem to the
 * shop UI's SaveBuyDiamond, and the state then waits for ShoppingSaveToLocalServerSuccessEvent.
 * Its ShoppingMsg selects one of three reward paths: expedition product, ordinary product or time
 * card. Afterwards the header is refreshed, productItem is cleared and ShoppingSuccessEvent is
 * posted, so ShoppingMainState returns to idle.
 */
using UnityEngine;
using System.Collections.Generic;
using StateChart;

public class ShoppingSaveLocalServerState : StateChart.IState<ShoppingStateMachine>
{
	public ShoppingSaveLocalServerState (StateChart.IState<ShoppingStateMachine> outer) : base(outer)
	{
		Bind (typeof(UpdateEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent> (Update));
		Bind (typeof(ShoppingSaveToLocalServerSuccessEvent), new Reaction<ShoppingStateMachine, StateChart.IEvent>(SaveToLocalServerSuccess));
	}

	protected override void OnEntry (ShoppingStateMachine fsm)
	{
		GameApplication.Instance.Log("ShoppingSaveLocalServerState");
		// productItem must still be set here; ShoppingIdleState assigns it, and it is cleared only
		// at the end of SaveToLocalServerSuccess.
		fsm.shopSystemUIScript.SaveBuyDiamond(fsm.productItem);
	}

	protected override void OnExit (ShoppingStateMachine fsm)
	{

	}

	private static GameMessageBox.Reaction ok;
	public StateChart.EResult Update (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		return StateChart.EResult.Forward;
	}

	public StateChart.EResult SaveToLocalServerSuccess (ShoppingStateMachine fsm, StateChart.IEvent ievt)
	{
		GameApplication.Instance.Log("SaveToLocalServerSuccess");
		GameLoadingPopupManager.Instance.HideLoadingPopup();
		ShoppingSaveToLocalServerSuccessEvent saveSuccessEvent = ievt as ShoppingSaveToLocalServerSuccessEvent;
		UnityEngine.Debug.Log(string.Format("success buy {0}", saveSuccessEvent.shoppingMsg.InternalId));
		//颁发礼品
		GameManager gameManager = GameManager.GetInstance();
		int rewardValue = 0;
		RewardDisplayUI rewardDisplayUI = MainMenu.instance.rewardDisplayUIScript;
		// An expedition product adds nothing here directly: it shows a confirm box whose callback
		// calls MainMenu.OnReward, and the reward display is not used.
		if (PurchaseTable.Instance.IsExpeditionProduct(saveSuccessEvent.shoppingMsg.InternalId))
        {
			MessageBoxManager.Instance.ShowMessage(LocalizationX.instance.Get("SPECIAL_OFFER_TITLE"),
				LocalizationX.instance.Get("SPECIAL_OFFER_TIP"), GameMessageBox.Style.Confirm, delegate (GameMessageBox.ButtonType obj) {
				MainMenu.instance.OnReward ();
			});
		}
		//非月卡
		else if (!PurchaseTable.Instance.IsTimeCardReward(saveSuccessEvent.shoppingMsg.InternalId))
		{
		
			// The player is credited with the message's diamond count, while the display uses the
			// product item's diamond_value, so the two can differ if their sources disagree.
			gameManager.CurrentPlayer.Diamond += saveSuccessEvent.shoppingMsg.diamond;
			rewardValue = fsm.productItem.diamond_value;
			// Ids 200001, 200002, 200004, 200005 and 200006 add the diamond amount plus one
			// matching icon item; any other id adds only the diamond amount.
			if (saveSuccessEvent.shoppingMsg.InternalId == 200001)
			{
				rewardDisplayUI.AddReward(EItemType.Diamond, rewardValue);
				rewardDisplayUI.AddReward(EItemType.DiamondIcon1, 1);
			}
			else if (saveSuccessEvent.shoppingMsg.InternalId == 200002)
			{
				rewardDisplayUI.AddReward(EItemType.Diamond, rewardValue);
				rewardDisplayUI.AddReward(EItemType.DiamondIcon2, 1);
			}
			else if (saveSuccessEvent.shoppingMsg.InternalId == 200003)
			{
				// Id 200003 instead passes a fixed reward list (a diamond entry and a book entry)
				// with the message's BookConsumeRecordList and a fresh Player to AddRewardList,
				// then saves a fixed set of unlocked book ids.
				List<RewardData> rewardList = new List<RewardData>() { new RewardData() { RewardType = RewardType.Diamond, items = new List<ItemCountRecord>() { { new ItemCountRecord(){ ItemId = 900002, Count = 980 } } } }, new RewardData() { RewardType = RewardType.Book } };
				Player rewardPlayer = new Player();
				rewardDisplayUI.AddRewardList(rewardList, ref rewardPlayer, null, saveSuccessEvent.shoppingMsg.BookConsumeRecordList);
				BookShelf.Instance.SaveUnlockedBookIds(new int[] { 4, 5, 7 });
			}
			else if (saveSuccessEvent.shoppingMsg.InternalId == 200004)
			{
				rewardDisplayUI.AddReward(EItemType.Diamond, rewardValue);
				rewardDisplayUI.AddReward(EItemType.DiamondIcon4, 1);
			}
			else if (saveSuccessEvent.shoppingMsg.InternalId == 200005)
			{
				rewardDisplayUI.AddReward(EItemType.Diamond, rewardValue);
				rewardDisplayUI.AddReward(EItemType.DiamondIcon5, 1);
			}
			else if (saveSuccessEvent.shoppingMsg.InternalId == 200006)
			{
				rewardDisplayUI.AddReward(EItemType.Diamond, rewardValue);
				rewardDisplayUI.AddReward(EItemType.DiamondIcon6, 1);
			}
			else
				rewardDisplayUI.AddReward(EItemType.Diamond, rewardValue);
			rewardDisplayUI.Display();
		}
		else//月卡
		{
			// These are three separate ifs, so an id matching several would run each block. Each
			// block sets MonthTaskType from PurchaseTable, sets its own First flag to 1, stamps
			// MonthCardStartDate with server time and adds the product under a localized label.
			if (PurchaseTable.Instance.IsMonthReward(saveSuccessEvent.shoppingMsg.InternalId))
			{
				gameManager.CurrentPlayer.MonthTaskType = PurchaseTable.Instance.GetTaskCategoryById(saveSuccessEvent.shoppingMsg.InternalId);
				UnityEngine.Debug.Log(gameManager.CurrentPlayer.MonthTaskType.ToString());
				gameManager.CurrentPlayer.FirstMonthCard = 1;
				gameManager.CurrentPlayer.MonthCardStartDate = ServerTime.GetNewTime().Now;
				rewardValue = fsm.productItem.diamond_value / 30;
				rewardDisplayUI.AddReward(fsm.productItem, LocalizationX.instance.Get("TIMECARD_MONTH") + "X 1");
			}
			if (PurchaseTable.Instance.IsSeasonReward(saveSuccessEvent.shoppingMsg.InternalId))
			{
				gameManager.CurrentPlayer.MonthTaskType = PurchaseTable.Instance.GetTaskCategoryById(saveSuccessEvent.shoppingMsg.InternalId);
				UnityEngine.Debug.Log(gameManager.CurrentPlayer.MonthTaskType.ToString());
				gameManager.CurrentPlayer.FirstSeasonCard = 1;
				gameManager.CurrentPlayer.MonthCardStartDate = ServerTime.GetNewTime().Now;
				rewardValue = fsm.productItem.diamond_value / 90;
				rewardDisplayUI.AddReward(fsm.productItem, LocalizationX.instance.Get("TIMECARD_SEASON") + "X 1");
			}
			if (PurchaseTable.Instance.IsHalfYearReward(saveSuccessEvent.shoppingMsg.InternalId))
			{
				gameManager.CurrentPlayer.MonthTaskType = PurchaseTable.Instance.GetTaskCategoryById(saveSuccessEvent.shoppingMsg.InternalId);
				UnityEngine.Debug.Log(gameManager.CurrentPlayer.MonthTaskType.ToString());
				gameManager.CurrentPlayer.FirstHalfYearCard = 1;
				gameManager.CurrentPlayer.MonthCardStartDate = ServerTime.GetNewTime().Now;
				rewardValue = fsm.productItem.diamond_value / 180;
				rewardDisplayUI.AddReward(fsm.productItem, LocalizationX.instance.Get("TIMECARD_HALFYEAR") + "X 1");
			}
			rewardDisplayUI.Display();
		}
		// 根据购买显示月卡不同状态
		HeaderControl headerControl = NGUITools.FindInParents<MainMenu>(fsm.shopSystemUIScript.gameObject).header;
		headerControl.DisplayPlayer();
		// Cleared after every branch has read it, and before the success event sends the machine
		// back to idle.
		fsm.productItem = null;
		fsm.PostEvent(new ShoppingSuccessEvent());
		return StateChart.EResult.Forward;
	}
}
