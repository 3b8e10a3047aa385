/*
 * Lets the player pick a daily new-word plan for the active book and pay diamonds to apply it.
 * RefreshUI shows the pending plan, the words still not mastered and an estimated finish date, and
 * the increase and decrease buttons change the pending plan and redraw. Confirming runs a chain of
 * callbacks: a price check and confirm popup, the schedule change message to the server, then a
 * save of the book progress. Only after both server calls succeed are the diamonds deducted
 * locally and the panel hidden. DefaultPlanNumber holds the pending plan across these steps and is
 * reset on cancel.
 */
using System;
using System.Linq;
using UnityEngine;

public class WordScheduleUI : MonoBehaviour
{
	/// <summary>
	/// Diamond price of one plan change; checked before the confirm popup and deducted only after
	/// the server save succeeds.
	/// </summary>
	private const int COST_DIAMOND = 20;

	public UILabel PlanWordLabel;
	public UILabel DayStudyLabel;
	public UILabel BookWordLeftLabel;
	public UILabel DoneDayLabel;
	
	/// <summary>
	/// Pending plan shown in the panel; zero until RefreshUI loads it from the active book, and it
	/// differs from TodayPlanWord only while the player has an unconfirmed change.
	/// </summary>
	private int DefaultPlanNumber;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetVisible(bool enable_)
	{
		gameObject.SetActive(enable_);
	}
	
	private void SetWordLeft(int bookid, int wordleft)
	{
		string desc = LocalizationX.instance.Get("SCHEDULE_BOOK_WORD_LEFT");
		desc = string.Format(desc, BookShelf.Instance.GetBookInfo(bookid).Name, wordleft);
		BookWordLeftLabel.text = desc;
	}
	
	private void SetDoneDay(int days)
	{
		string desc = LocalizationX.instance.Get("SCHEDULE_DAY_STUDY");
		desc = string.Format(desc, days);
		DayStudyLabel.text = desc;
		
		desc = LocalizationX.instance.Get("SCHEDULE_FINISH_DAY");
		// The finish date counts forward from the server clock rather than the device clock.
		DateTime date = ServerTime.GetNewTime().Now.AddDays(days);
		desc = string.Format(desc, date.Year, date.Month, date.Day);
		DoneDayLabel.text = desc;
	}
	
	public void RefreshUI()
	{
		if (DefaultPlanNumber == 0)
		{
			DefaultPlanNumber = BookShelf.Instance.ActiveBookProcess.TodayPlanWord;
		}
		
		PlanWordLabel.text = DefaultPlanNumber.ToString();
		
		int wordleft = WordScheduler.GetInstance().GetTotalNewWordCount();
		SetWordLeft(BookShelf.Instance.ActiveBookProcess.BookId, wordleft);
		
		// Integer arithmetic: 1000 words left at a plan of 50 gives 1000 / 50 = 20, times 5 = 100
		// days.
		int days = wordleft / DefaultPlanNumber * 5;
		
		SetDoneDay(days);
	}
	
	public void OnDecreaseButtonClicked()
	{
		// Steps of 25 with a floor of 25, so 40 drops to 25 rather than 15.
		DefaultPlanNumber = Mathf.Max(25, DefaultPlanNumber - 25);
		RefreshUI();
	}
	
	public void OnIncreaseButtonClicked()
	{
		// Capped at 200, so 190 rises to 200 rather than 215.
		DefaultPlanNumber = Mathf.Min(200, DefaultPlanNumber + 25);
		RefreshUI();
	}
	
	private void DoNewSchedule()
	{
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		
		NetSystem.Message msg = new NetSystem.Message();
		ChangeScheduleNetMsg data = new ChangeScheduleNetMsg();
        data.PlayerId = GameManager.GetInstance().CurrentPlayer.PlayerId;
		data.PlanNumer = DefaultPlanNumber;
		msg.SetData(data);
		// AfterChangeSchedule receives the server reply; the book progress is saved only after
		// that reply is NetOK.
		StartCoroutine(GameManager.GetInstance().PostMessage_SendChangeScheduleMsg(msg, AfterChangeSchedule));
	}
	
	private void AfterChangeSchedule(NetSystem.Message netmsg)
	{
		if(netmsg.State == NetSystem.Message.EState.NetOK)
		{
			Debug.Log("AfterChangeSchedule SaveBookProgress");
			SaveBookProgress();
		}
		else
		{
			// On failure the tip's OK button reruns DoNewSchedule, so the player can retry the
			// same plan.
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"),
													 DoNewSchedule, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}
	
	private void SaveBookProgress()
	{
		// Stores the new plan and recomputes today's word target from it with CalcTodayWord before
		// the progress is sent to the server.
		BookShelf.Instance.ActiveBookProcess.TodayPlanWord = DefaultPlanNumber;
		BookShelf.Instance.ActiveBookProcess.TodayWord = WordScheduler.GetInstance().CalcTodayWord(
												BookShelf.Instance.ActiveBookProcess.TodayPlanWord,
												BookShelf.Instance.ActiveBookProcess.InProgress);	
		StartCoroutine(GameManager.GetInstance().SaveActiveBookProcess(BookShelf.Instance.ActiveBookProcess.BookId,
												AfterSaveBookProgress));
	}
	
	private void AfterSaveBookProgress(NetSystem.Message netmsg)
	{
		if(netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			
            // Diamonds leave the local player only here, after both the schedule change and the
            // save have succeeded; the header is then redrawn to show the new balance.
            GameManager.GetInstance().CurrentPlayer.Diamond -= COST_DIAMOND;
            
            MainMenu.instance.header.DisplayPlayer();
            BookShelf.Instance.SaveLocalBookProgress();
			
			RefreshUI();
			SetVisible(false);
		}
		else
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"),
													 SaveBookProgress, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}
	
	private void ToDiamondMenu()
	{
		MainMenu.instance.ShowShop();
        MainMenu.instance.shopScreen.OnMasonry();
	}
	
	public void OnConfirmButtonClicked()
	{
		if(DefaultPlanNumber == BookShelf.Instance.ActiveBookProcess.TodayPlanWord)
		{
			return; //unchanged
		}
		
		Player player = GameManager.GetInstance().CurrentPlayer;
		if(player.Diamond < COST_DIAMOND)
		{
			string tip = LocalizationX.instance.Get("SCHEDULE_NEED_SOME_DIAMOND");
			tip = string.Format(tip, COST_DIAMOND);
			// Not enough diamonds: the tip's buy button opens the shop instead of changing the
			// schedule.
			GameLoadingPopupManager.Instance.ShowTip(tip, null, ToDiamondMenu, GameLoadingPopup.ButtonStyle.OKBUY);
		}
		else
		{
			string tip = LocalizationX.instance.Get("SCHEDULE_NEED_SOME_DIAMOND_CONFIRM");
			tip = string.Format(tip, COST_DIAMOND);
			GameLoadingPopupManager.Instance.ShowTip(tip, DoNewSchedule, null, GameLoadingPopup.ButtonStyle.OKCANCEL);			
		}
	}
	
	public void OnCancelButtonClicked()
	{
		SetVisible(false);
		// Drops the unconfirmed plan so the next RefreshUI shows the stored one.
		DefaultPlanNumber = BookShelf.Instance.ActiveBookProcess.TodayPlanWord;
	}
}
