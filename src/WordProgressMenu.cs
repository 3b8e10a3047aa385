/*
 * Drives the learning-progress screen: diagram pages cycled with left and right buttons, plus
 * controls for the example-sentence toggle, word selection order, schedule, hard review and
 * progress upload. WordSchedule fills the progress bars from BookShelf data and opens page 0, and
 * ShowDiagramPage decides which buttons each page shows. Saving follows one pattern: show the
 * loading popup, write progress locally, then upload through GameManager in a coroutine whose
 * callback hides the popup on success or offers a retry. Page changes depend on the player's
 * permission to view diagrams at server time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;

// 进度菜单

public class WordProgressMenu : BaseGUI
{
	public LearnProgressUI learnProgressScript;					// 滚动条脚本
	public WordScheduleUI wordScheduleScript;					// 词汇安排菜单
	
	public GameObject[] diagrams;								// 预制物体数组
	public UIButton uploadButton;								// 上传按钮,换Book的时候同时会上传进度
	public UIButton schedulerButton;							// 计划
	public UIButton reviewSceneButton;							// 复习进入
	public UIButton selectPolicyButton;							// 切换词汇选择模式
	public UILabel selectPolicyButtonLabel;
	
	public GameObject LearnProgressUI;							// 学习进度条
	public GameObject SetSentense;								// 设置例句显示
	
	public GameObject goSentense;								// 例句物体
	
	
	public UILabel lblShow;										// 显示相应提示
	/// <summary>
	/// Index into diagrams, kept within 0..diagrams.Length-1 by the wrap-around in the left and
	/// right handlers.
	/// </summary>
	private int curentPage = 0;									// 表明当前显示哪张diagram
	
	void Start()
	{
		Init();
	}
	
	// Any frame 
	void Update()
	{
		CheckTimeout();
	}
	
	void OnDisable()
	{
		
	}
	
	// 进度菜单初始化
	void Init()
	{
		
	}
	
	// 单词安排
	public void WordSchedule()
	{
		NGUITools.SetActive(goSentense, true);
		
		// 获取进度条数据		
		List<LearnProgressData> data_list = BookShelf.Instance.GetLearnProgress();
		
		// 有关进度条最多显示数据的限制
		if( data_list != null && data_list.Count > Constants.MAX_LEARN_PROGRESS_SHOW_COUNT )
		{
			// Keeps only the first entries up to the limit; for example, with a limit of 7 and 10
			// entries, RemoveRange(7, 3) drops the last three. A null list passes straight to
			// CreateProgressBarList.
			data_list.RemoveRange( Constants.MAX_LEARN_PROGRESS_SHOW_COUNT , (data_list.Count-Constants.MAX_LEARN_PROGRESS_SHOW_COUNT) );
		}
		
		SetWordSelectButton( BookShelf.Instance.ActiveBookProcess.SelectPolicy );

		learnProgressScript.CreateProgressBarList( data_list );
		
		LearnProgressData lastdata = BookShelf.Instance.GetTodayLearnProgress();
		// When there is a record for today, its accuracy, known count and completion are shown;
		// otherwise accuracy and today's count are passed as -1 and completion is computed from
		// mastered words over the book's word count.
		if( lastdata != null )
		{
			// 正确率
			learnProgressScript.SetAccurancy( lastdata.GetAccurancy() );
			// 今日单词
			learnProgressScript.SetTodayLearnCount( lastdata.KnownNumber );
			// 词库完成度
			learnProgressScript.SetBookLearnPercent( lastdata.GetBookLearnPercent() );
			// 已背单词
			learnProgressScript.SetHaveSeenPercent(
				(float)BookShelf.Instance.ActiveBookProcess.WordRecord.Count/(float)BookShelf.Instance.ActiveWords.words.Count
				);
		}
		else
		{
			// 正确率
			learnProgressScript.SetAccurancy( -1 );
			// 今日单词
			learnProgressScript.SetTodayLearnCount( -1 );
			// 词库完成度
			Debug.Log("wm " + WordScheduler.GetInstance().CountWordsMastered()  
			          + " wc " + BookShelf.Instance.GetBookWordCount());
			
			// Both operands are cast to float to avoid integer division: 120 mastered of 600 gives
			// 0.2, where integer division would give 0.
			learnProgressScript.SetBookLearnPercent( 
				(float)WordScheduler.GetInstance().CountWordsMastered()/(float)BookShelf.Instance.GetBookWordCount()
				);
			// 已背单词
			learnProgressScript.SetHaveSeenPercent( 
				(float)BookShelf.Instance.ActiveBookProcess.WordRecord.Count/(float)BookShelf.Instance.ActiveWords.words.Count
				);
		}
		
		// 激活第一张图片
		ShowDiagramPage(0);
		return;
	}
	
	// 保存课程进度
	public void OnSaveBookProgress()
	{
		StartCoroutine( SaveBookProgress() );
	}
	
	// 例句选择开关
	public void OnShowSentenseSet()
	{
		// 点击之后处理
		GameManager.GetInstance().SentenseFlag = (GameManager.GetInstance().SentenseFlag == 0)?1:0;
		// The flag flips between 0 and 1, with any value other than 0 becoming 0, and is applied
		// immediately; the tip and label that follow match the new value.
		GameManager.GetInstance().SetSentenseDisplay(GameManager.GetInstance().SentenseFlag);		// 立即更新
		
		// 语言显示，点击之后
		if( GameManager.GetInstance().SentenseFlag == 1 )
		{
			GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("SENTENSE_SELECT_TIP"), null, null, GameLoadingPopup.ButtonStyle.OK);
			lblShow.text = LocalizationX.instance.Get("SENTENSE_SELECT");
		}
		if( GameManager.GetInstance().SentenseFlag == 0 )
		{
			GameLoadingPopupManager.Instance.ShowTipAlone(LocalizationX.instance.Get("NO_SENTENSE_SELECT_TIP"), null, null, GameLoadingPopup.ButtonStyle.OK);
			lblShow.text = LocalizationX.instance.Get("NO_SENTENSE_SELECT");
		}
		
		SetWordSelectButton( BookShelf.Instance.ActiveBookProcess.SelectPolicy );
	}
	
	// 保存课程进度
	IEnumerator SaveBookProgress()
	{
		GameManager gameManager = GameManager.GetInstance();
		
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		// The id is read before the local save and passed to the upload; the loading popup stays
		// up until SaveBookProgressAfter hides it on success.
		int oldid = BookShelf.Instance.LoadActiveBookId() ;
		// 保存本地进度
		BookShelf.Instance.SaveLocalBookProgress();
		
		// 保存服务器课程进度
		yield return StartCoroutine( gameManager.SaveActiveBookProcess( 
			oldid , new Utils.NetMessageDelegate( SaveBookProgressAfter ) ) );
		
		yield break;
	}
	
	// 保存进度回调
	private void SaveBookProgressAfter(NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			
			string str = LocalizationX.instance.Get("UPLOAD_BOOK_SUCCESS");
			str = String.Format(str , BookShelf.Instance.GetBookInfo(
				BookShelf.Instance.ActiveBookProcess.BookId).Name );
			GameLoadingPopupManager.Instance.ShowTip(str, 
			                                         null , null, 
			                                         GameLoadingPopup.ButtonStyle.OK);
		} else {
			// On failure the tip's OK button reruns OnSaveBookProgress, which does a fresh local
			// save and upload.
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), 
			                                         new Utils.GeneralDelegate(OnSaveBookProgress), 
			                                         null, 
			                                         GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}
	
	// 词汇安排按钮
	public void OnWordScheduleButtonClicked()
	{
		wordScheduleScript.SetVisible(true);
		wordScheduleScript.RefreshUI();
	}
	
	// 单词选择切换
	public void OnWordSelectButtonClicked()
	{
		// Only Random switches to Alphabetic; any other policy becomes Random. The label is
		// updated first, then progress is saved locally and uploaded.
		if ( BookShelf.Instance.ActiveBookProcess.SelectPolicy 
		    == EWordSelectPolicy.Random ) {
			BookShelf.Instance.ActiveBookProcess.SelectPolicy 
				= EWordSelectPolicy.Alphabetic;
		} else {
			BookShelf.Instance.ActiveBookProcess.SelectPolicy 
				= EWordSelectPolicy.Random;
		}
		
		SetWordSelectButton( BookShelf.Instance.ActiveBookProcess.SelectPolicy );
		
		// 更新到本地进度
		BookShelf.Instance.SaveLocalBookProgress();
		
		StartCoroutine( SaveSelectPolicyServer() );
	}
	
	// 保存课程进度
	IEnumerator SaveSelectPolicyServer()
	{
		GameManager gameManager = GameManager.GetInstance();
		
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		// Saves locally again, as SaveBookProgress does, before uploading under the active book
		// id.
		int oldid = BookShelf.Instance.LoadActiveBookId() ;
		// 保存本地进度
		BookShelf.Instance.SaveLocalBookProgress();
		
		// 保存服务器课程进度
		yield return StartCoroutine( gameManager.SaveActiveBookProcess( 
			oldid , new Utils.NetMessageDelegate( SaveSelectPolicyServerAfter ) ) );
		
		yield break;
	}
	
	// 保存进度回调
	private void SaveSelectPolicyServerAfter(NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			
			string str = String.Empty;
			// The confirmation tip names the new order and is formatted with the active book's
			// name.
			if ( BookShelf.Instance.ActiveBookProcess.SelectPolicy 
			    == EWordSelectPolicy.Alphabetic ) {
				str = LocalizationX.instance.Get("WORD_SELECT_ALPHABETIC_TIP");
			} else if ( BookShelf.Instance.ActiveBookProcess.SelectPolicy 
			          == EWordSelectPolicy.Random ) {
				str = LocalizationX.instance.Get("WORD_SELECT_RANDOM_TIP");
			}
			
			str = String.Format(str , BookShelf.Instance.GetBookInfo(
				BookShelf.Instance.ActiveBookProcess.BookId).Name );

			GameLoadingPopupManager.Instance.ShowTipAlone(str, 
			                                         null , null, 
			                                         GameLoadingPopup.ButtonStyle.OK);
		} else {
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), 
			                                         new Utils.GeneralDelegate(OnSaveBookProgress), 
			                                         null, 
			                                         GameLoadingPopup.ButtonStyle.OKCANCEL);
		}
	}
	
	// 更新外观 boolen needtip 是否需要提示文字
	public void SetWordSelectButton( EWordSelectPolicy policy , bool needtip = false)
	{
		// The policy button is hidden while the active progress has book id 0; the label shows the
		// current order, not the one a click would switch to.
		selectPolicyButton.gameObject.SetActive( 
			BookShelf.Instance.ActiveBookProcess.BookId != 0 ) ;
		
		// 反正都有字了
		if ( policy == EWordSelectPolicy.Alphabetic) {
			// 此时已经是字典序[这时候点击会变为 random]
			selectPolicyButtonLabel.text = 
				LocalizationX.instance.Get("WORD_SELECT_ALPHABETIC");
		} else if (policy == EWordSelectPolicy.Random) {
			// 此时已经是 random [这时候点击会变为 字典序]
			selectPolicyButtonLabel.text = 
				LocalizationX.instance.Get("WORD_SELECT_RANDOM");
		}
	}
	
	public void OnReviewSceneButtonClicked()
	{
		List<WordProgress> mylist = WordScheduler.GetInstance().GetHardReviewList();
		// A null or empty hard-review list shows a tip and stays on this menu; otherwise the menu
		// jumps straight to the hard-review scene.
		if ( (mylist == null) || (mylist.Count == 0) ) 
		{
			// No Hard Review Words
			GameLoadingPopupManager.Instance.ShowTip(
			LocalizationX.instance.Get("HARDREVIEW_COOL"),
				null , null,
				GameLoadingPopup.ButtonStyle.OK);
			return;
		}
		MainMenu.instance.ToSceneMenu(1500);	// 直接去 hardreview
	}
	
	// 展示diagram指定页
	void ShowDiagramPage(int page)
	{
		// Out-of-range pages are ignored. Otherwise every active diagram is turned off before the
		// requested one is enabled and refreshed, so only one page shows.
		if(page < 0 || page >= diagrams.Length)
			return;
		
		//  默认激活词汇安排
		for(int i = 0; i < diagrams.Length; i++)
		{
			if(diagrams[i].activeSelf)
			{
				diagrams[i].SetActive(false);
			}
		}
		
		diagrams[page].SetActive(true);
		diagrams[page].GetComponent<WordDiagramUI>().RefreshUI();

		// Button visibility per page: page 0 shows the scheduler and the policy button (subject to
		// SetWordSelectButton's book-id check), pages 1 to 3 hide them all, and page 4 shows only
		// the review button. Pages above 4 leave visibility as it was; the upload button is hidden
		// on every handled page.
		if ( page == 0 ) {
			uploadButton.gameObject.SetActive(false);
			schedulerButton.gameObject.SetActive(true);

			SetWordSelectButton( BookShelf.Instance.ActiveBookProcess.SelectPolicy );
			
			reviewSceneButton.gameObject.SetActive(false);
		} else if ( page > 0 && page < 4 ) {
			uploadButton.gameObject.SetActive(false);
			schedulerButton.gameObject.SetActive(false);
			selectPolicyButton.gameObject.SetActive( false );
			
			reviewSceneButton.gameObject.SetActive(false);
		} else if( page == 4 ) {
			uploadButton.gameObject.SetActive(false);
			schedulerButton.gameObject.SetActive(false);
			selectPolicyButton.gameObject.SetActive( false );
			reviewSceneButton.gameObject.SetActive(true);
		}
	}
	
	// 左边按钮点击
	public void OnLeftButtonClicked()
	{
		if( curentPage != 0 ) 
		{ 
			// From a non-zero page this steps back one; from page 0 it wraps to the last page, so
			// with 5 diagrams page 0 becomes 4.
			curentPage = (curentPage-1)%diagrams.Length ; 
		}
		else 
		{ 
			curentPage = diagrams.Length - 1 ; 
		}
		
		// 在第一个页面时，例句选择相应的操作界面显示
		if( curentPage == 0 )	
			NGUITools.SetActive ( goSentense , true );
		else
			NGUITools.SetActive( goSentense , false );
		
		// 发现
		if(!GameManager.GetInstance().CurrentPlayer.CouldShowDiagram(
			ServerTime.GetNewTime().Now))
		{
			// No right
			GameLoadingPopupManager.Instance.ShowTipAlone(
				LocalizationX.instance.Get("DIAGRAM_NO_RIGHT"), 
				delegate () {
				// 跳转到商店摩天轮界面
				MainMenu.instance.ShowShop();
				MainMenu.instance.shopScreen.OnMasonry();
			}, 
				null,
			GameLoadingPopup.ButtonStyle.OK);
			
			// When the player may not view diagrams at the current server time, the tip is shown
			// and the displayed diagram is left unchanged.
			return;
		}
		
		// 显示预设物体页
		ShowDiagramPage(curentPage);
	}
	
	// 右边按钮点击
	public void OnRightButtonClicked()
	{
		Player currentPlayer = gameManager.CurrentPlayer;
		// The right button first reloads the player's word memory from the server; the page only
		// advances in LoadWordAfter, once that load completes.
		StartCoroutine( gameManager.LoadWordMemory( 
			currentPlayer.PlayerId, 
			new Utils.GeneralDelegate( LoadWordAfter) ) );
		
	}
	
	// 改变单词后，又加载一次单词库
	void LoadWordAfter()
	{
		// Steps forward with wrap-around, so with 5 diagrams page 4 becomes 0; the same
		// sentence-panel and permission rules as the left button follow.
		curentPage = (curentPage+1) % diagrams.Length ; 
		
		// 在第一个页面时，例句选择相应的操作界面显示
		if( curentPage == 0 )	
			NGUITools.SetActive ( goSentense , true );
		else
			NGUITools.SetActive( goSentense , false );
		
		// 发现
		if(!GameManager.GetInstance().CurrentPlayer.CouldShowDiagram(
			ServerTime.GetNewTime().Now))
		{
			// No right
			GameLoadingPopupManager.Instance.ShowTipAlone(
				LocalizationX.instance.Get("DIAGRAM_NO_RIGHT"), 
				delegate () {
				// 跳转到商店摩天轮界面
				MainMenu.instance.ShowShop();
				MainMenu.instance.shopScreen.OnMasonry();
			}, 
				null,
			GameLoadingPopup.ButtonStyle.OK);
			
			return;
		}
		
		// 显示预设物体页
		ShowDiagramPage(curentPage);
	}
	
}
