/*
 * Represents one vocabulary book on the shelf. SetBookInfo stores the BookInfo and sets the icon,
 * button sprites and status label from BookShelf's unlock and active-book state. Clicking a locked
 * book opens the shop's IAP tab. Clicking an unlocked book that is not active asks for
 * confirmation, saves the current book's local progress, loads the chosen book's progress through
 * GameManager and, once the network reply arrives, refreshes the shelf and header. A separate
 * tutorial path creates fresh progress for the chosen book instead of loading it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;

// 词库item
/*
    存储书籍价格、名称、单词数量等内容；
    响应点击事件，购买，切换词库
*/
public class BookItemUI : MonoBehaviour
{
	// 显示图片
	public UISprite iconSprite;
	public UISprite backSprite;
	
	// 词库item显示
	public UILabel bookNameLabel;
	public UILabel wordCountLabel;
	public UILabel tipLabel;				// 点击购买，学习中，点击切换
	
	public UILabel processLabel ;			// 提示该词库的学习进度
	
	private BookInfo bookInfo;
	
	//延时处理
	EventDelegate.Callback DelayCallback;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void Update()
	{
	}
	
	// 书籍被点击
	public void OnButtonClicked()
	{
		UnityEngine.Debug.Log("BookItemUI.OnButtonClicked");
		
		// Three outcomes: a locked book sends the player to the shop, an unlocked book other than
		// the active one asks for confirmation, and clicking the book already being learned does
		// nothing.
		if(!BookShelf.Instance.IsBookUnlocked(bookInfo.BookId))
		{
			// 跳转购买 
			MainMenu par = NGUITools.FindInParents<MainMenu>(this.gameObject);
			par.ShowSelectScreen(3);        // 商店页;只能iap
			par.shopScreen.OnIapTab();
		}
		else if(bookInfo.BookId != BookShelf.Instance.LoadActiveBookId()) // 切换词库提示
		{
			MessageBoxManager.Instance.ShowMessage("切换词库", 
                                                   "切换到[" + bookInfo.Name + "]吗?", 
				GameMessageBox.Style.ConfirmCancel, 
				new GameMessageBox.Reaction( SwitchBookTipCallback )
				);
		}
	}
	
	// 切换词库提示 回调
	void SwitchBookTipCallback(GameMessageBox.ButtonType buttonType)
	{
		if (buttonType == GameMessageBox.ButtonType.OK)
		{
			// 保存当前进度
			SaveAndLoadBookProgress(); 
		}
	}
	
	void SaveAndLoadBookProgress()
	{
		// The loading popup shown here stays up until LoadBookProgressAfter succeeds; on failure
		// its retry tip calls this method again, which shows the popup anew.
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		StartCoroutine( SaveAndLoadBookProgressYield() );
	}

	public void OnTutorialSelectingClicked()
	{
		// Unlike OnButtonClicked, an unlocked book gets the confirmation even when it is already
		// active, and the switch builds new progress rather than loading saved progress.
		if(!BookShelf.Instance.IsBookUnlocked(bookInfo.BookId))
		{
			GameLoadingPopupManager.Instance.ShowTip("需要在游戏中解锁哦！（玩几天游戏或者直接用钻石解锁）", 
			                                         null , null, 
			                                         GameLoadingPopup.ButtonStyle.OK);
		}
		else // 切换词库提示
		{
			MessageBoxManager.Instance.ShowMessage("切换词库", 
                                                   "切换到[" + bookInfo.Name + "]吗?", 
				GameMessageBox.Style.ConfirmCancel, 
				new GameMessageBox.Reaction( OnTutorialSwitchBookCallback )
				);
		}
	}
	
	// 切换词库提示 回调
	public void OnTutorialSwitchBookCallback(GameMessageBox.ButtonType buttonType)
	{
		if (buttonType == GameMessageBox.ButtonType.OK)
		{
			// Order matters here: the active id and ActiveBookProcess are set before
			// SaveLocalBookProgress(bookId) writes them, and the player's BookRecord is cleared so
			// it holds only the new progress object; DelayCallback runs last, only if
			// BindEventCallback supplied one.
			Player player = GameManager.GetInstance().CurrentPlayer; 
			BookProgress bookprocess 
				= BookShelf.Instance.CreateNewProcess( player , bookInfo.BookId );
			
			BookShelf.Instance.SaveActiveBookId( bookInfo.BookId );		// 注意 save to local
			BookShelf.Instance.ActiveBookProcess = bookprocess ;
			// 更新到本地 
			BookShelf.Instance.SaveLocalBookProgress(bookInfo.BookId);
			player.BookRecord.Clear();
			player.BookRecord.Add( bookprocess );
			
			// 词库切换完毕之后，做的操作
			if( DelayCallback != null )
				DelayCallback();
		}
	}
	
	// 绑定回调
	public void BindEventCallback( 
		EventDelegate.Callback callback , 
	EventDelegate.Callback delaycallback_ = null )
	{
		// Clears every existing onClick handler so the item fires only the given callback; the
		// second argument replaces any stored DelayCallback, so calling without it resets that to
		// null.
		UIButton btn = this.gameObject.GetComponent<UIButton>();
		btn.onClick.Clear();
		btn.onClick.Add( new EventDelegate( callback ) );
		
		// 一般不用
		DelayCallback = delaycallback_ ;
	}
	
	// 设置item基本信息
	public void SetBookInfo(BookInfo info , bool istutoral = false)
	{
		bookInfo = info;
		bookNameLabel.text = bookInfo.Name;
		wordCountLabel.text = bookInfo.WordCount.ToString();
		
		BookShelfUI parent = NGUITools.FindInParents<BookShelfUI>(this.gameObject);	

		// 解锁
		if(BookShelf.Instance.IsBookUnlocked(bookInfo.BookId))
		{
			// 设置书籍图片
			iconSprite.spriteName = "book_icon_" + bookInfo.BookId.ToString();
			// 设置button两态图片
			UIButton button = this.gameObject.GetComponent<UIButton>();
			// Locked and unlocked books each use one sprite for all button states, so the button
			// keeps its look when hovered or pressed.
			button.normalSprite = "bk_other";
			button.hoverSprite  = "bk_other";
			button.pressedSprite = "bk_other";
		}
		else	// 锁定
		{
			// 设置书籍图片
			iconSprite.spriteName = "lockbook" ;
			// 设置button两态图片
			UIButton button = this.gameObject.GetComponent<UIButton>();
			button.normalSprite = "bk_lock";
			button.hoverSprite  = "bk_lock";
			button.pressedSprite = "bk_lock";
		}
		
		// 界面显示状态
		if(!BookShelf.Instance.IsBookUnlocked(bookInfo.BookId))
		{
			// Status text follows the same checks as OnButtonClicked: a locked book shows the buy
			// prompt, the active book shows it is being studied, and any other unlocked book
			// invites a switch.
			tipLabel.text = "点击购买";
		} 
		else {
			if(bookInfo.BookId == BookShelf.Instance.LoadActiveBookId())
			{
				tipLabel.text = "学习中";
			}
			else tipLabel.text = "点击切换";
		}
	}
	
	// 获取书籍相关信息
	public BookInfo GetBookInfo()
	{
		return bookInfo;
	}

	// Yield
	IEnumerator SaveAndLoadBookProgressYield()
	{
		// The book being left has its progress written locally before the chosen book's progress
		// is requested; LoadActiveBookProcess reports back through LoadBookProgressAfter.
		GameManager gameManager = GameManager.GetInstance();
		// 保存本地进度
		BookShelf.Instance.SaveLocalBookProgress();
	
		Debug.Log("SaveAndLoadBookProgress " + bookInfo.BookId);
		
		yield return StartCoroutine( 
			gameManager.LoadActiveBookProcess( bookInfo.BookId, 
			new Utils.NetMessageDelegate( LoadBookProgressAfter)) );
		
		yield break;
	}
	

	private void SaveBookProgressAfter(NetSystem.Message netmsg)
	{
		if (netmsg.State == NetSystem.Message.EState.NetOK)
		{
		}
	}
	
	private void LoadBookProgressAfter(NetSystem.Message netmsg)
	{
		MainMenu par = NGUITools.FindInParents<MainMenu>(this.gameObject);
		
		// A missing server record (BookProgressNotFound) is treated like success, so a book with
		// no stored progress still completes the switch.
		if (netmsg.State == NetSystem.Message.EState.NetOK ||
		    netmsg.ErrorCode == MNEErrorCode.BookProgressNotFound)
		{
			Debug.Log("LoadBookProgressAfter ok");
			
			GameLoadingPopupManager.Instance.HideLoadingPopup();		// 加载隐藏
			Debug.Log(BookShelf.Instance.ActiveBookProcess.BookId 
			          + " " + 
			          BookShelf.Instance.GetBookInfo(
				BookShelf.Instance.ActiveBookProcess.BookId).Name );
			
			// The shelf lookup can return null when this item is not under a BookShelfUI;
			// otherwise the selection frame moves here and every item is relabelled so the new
			// active book shows its studying state.
			BookShelfUI shelfui = NGUITools.FindInParents<BookShelfUI>(this.gameObject);
			if ( shelfui != null ) {
				shelfui.AttachSelectedFrame(this.gameObject);
				shelfui.Refresh();
			}
			
			// 计算课程进度
			WordScheduler.GetInstance().CalculateProgress();
			
			par.header.DisplayPlayer();
		}
		else
		{
			// Any other failure offers a retry that reruns SaveAndLoadBookProgress, saving locally
			// and loading again.
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), 
				new Utils.GeneralDelegate(SaveAndLoadBookProgress) , 
				null,
			GameLoadingPopup.ButtonStyle.OK);
		}
		
	}
}

// 词汇书信息
public class BookInfo
{
	// bookId:词汇书id; price:价格; name:词汇书名称
	public BookInfo(int bookid_ , int price_ , string name_ , int count)
	{
		bookId = bookid_;
		price = price_;
		bookName = name_ ;
		
		wordCount = count;		// 2nd挪用作Book总单词数量
	}
	
	private int bookId;
	/// <summary>
	/// Id and price are fixed at construction; name and word count can be changed later through
	/// their setters.
	/// </summary>
	public int BookId {
		get { return bookId; }
	}
	
	private int price = 50;
	public int Price {
		get { return price;}
	}
	
	private string bookName = String.Empty;
	public string Name {
		get { return bookName; }
		set { bookName = value; }
	}
	
	private int wordCount = 1000;
	public int WordCount {
		get { return wordCount; }
		set { wordCount = value; }
	}
}
