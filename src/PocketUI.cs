/*
 * Card bag screen. Each public ShowBag* entry opens the select screen and calls ShowBag with a
 * mode. ShowBag records the mode, shows the matching tab set and footer, and sorts the player's
 * cards. It then takes one page of 20 cards (4 by 5), pads it with empty slots up to the player's
 * capacity, and rebuilds the grid through SetItems. The sort and page buttons change curSortOrder
 * or curPage and rebuild with the stored mode. SetMaterialInfo and SetSellInfo refresh the footer
 * totals from GameManager's and MainMenu's selection lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class PocketUI : MonoBehaviour {
	
	private const int ROW_NUM = 4;
	private const int COL_NUM = 5;
	private const int PER_PAGE_NUM = ROW_NUM * COL_NUM;
	
	public GameObject itemGrid;
	public GameObject bottomArea;
	
	private static PocketUI mInstance;
	/// <summary>
	/// Set in Awake. It is null until a PocketUI has awoken, and afterwards refers to the most
	/// recent one.
	/// </summary>
	public static PocketUI Instance {
		get
		{
			return mInstance;
		}
	}
	
	public TabAgent buildTeamTab;
	public TabAgent displayAndSellTab;
	
	public GameObject cardCountFooter;
	public GameObject sellFooter;
	public GameObject materialFooter;
	public UILabel pageLabel;
	public UILabel cardCountLabel;
	public UILabel sellCountLabel;
	public UILabel sellValueLabel;
	public UILabel materialCountLabel;
	public UILabel materialCostLabel;
	public UILabel materialExpLabel;
	public UIButton materialConfirmButton;
	public UILabel sortLabel;

	// Use this for initialization
	void Awake ()
	{
		mInstance = this;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// Sort order and page persist across ShowBag calls and mode changes; only the page buttons
	/// change curPage.
	/// </summary>
	Player.CardSortOrder curSortOrder = Player.CardSortOrder.Time;
	MainMenu.HeroListMode curMode;
	int curPage = 0;
	
	public void ShowBagDisplay()
	{
		MainMenu.instance.ShowSelectScreen(PER_PAGE_NUM);
		ShowBag(MainMenu.HeroListMode.Display);
	}
	
	public void ShowBagSell()
	{
		MainMenu.instance.ShowSelectScreen(PER_PAGE_NUM);
		// Sell mode starts with an empty sell selection each time it is opened.
		MainMenu.instance.SellHeroList.Clear();
		ShowBag(MainMenu.HeroListMode.Sell);
	}
	

	public void ShowBagBuildTeam()
	{
		MainMenu.instance.ShowSelectScreen(PER_PAGE_NUM);
		ShowBag(MainMenu.HeroListMode.BuildTeam);
	}
	
	public void ShowBagLevelupTarget()
	{
		MainMenu.instance.ShowSelectScreen(PER_PAGE_NUM);
		ShowBag(MainMenu.HeroListMode.LevelupTarget);
		TutorialSystem.Instance.ProcessEvent(new TutorialLevelupTargetButtonEvent());
	}
	
	public void ShowBagLevelupMaterial()
	{
		MainMenu.instance.ShowSelectScreen(PER_PAGE_NUM);
		ShowBag(MainMenu.HeroListMode.LevelupMaterial);
	}
	
	public void ShowBagEvolutionTarget()
	{
		MainMenu.instance.ShowSelectScreen(PER_PAGE_NUM);
		ShowBag(MainMenu.HeroListMode.EvolutionTarget);
		TutorialSystem.Instance.ProcessEvent(new TutorialEvolutionToTargetEvent());
	}

	void ShowBag(MainMenu.HeroListMode viewmode)
	{
		curMode = viewmode;
		
		SetOrderName();
		EnableTabAgent(viewmode);
		EnableFooter(viewmode);
		bottomArea.SetActive(true);
		Player player = GameManager.GetInstance().CurrentPlayer;
		// Cards are re-sorted before slicing so each page follows the current sort order.
		player.ResortCards(curSortOrder);
		int starthead = curPage*PER_PAGE_NUM;
		// Index of the last card on this page. For example, on page 1 with 25 cards, starthead is
		// 20 and startinc is min(39, 24) = 24, so 5 cards are taken. With no cards, startinc is -1
		// and nothing is taken.
		int startinc = Mathf.Min((curPage + 1)*PER_PAGE_NUM - 1, player.GetCardCount() - 1);
		int cardTakeCount = startinc - starthead + 1;
		List<TeamCharacter> cardlist = new List<TeamCharacter>();
		if(cardTakeCount > 0)
		{
			cardlist.AddRange(player.TakeCards(starthead, cardTakeCount));
		}
		// Pads the page with null slots for unused capacity. Continuing the example with a
		// capacity of 50: startinc becomes max(25, 20) = 25 and nulls fill indices 25 to 39,
		// giving 20 slots. On page 2 the slots stop at index 49.
		if(player.MaxCharacterCount - 1 > startinc)
		{
			// The Max covers a page past the last card, where startinc + 1 would point before this
			// page.
			startinc = Mathf.Max(startinc + 1, curPage*PER_PAGE_NUM);
			for(int i = startinc; i <= Mathf.Min(player.MaxCharacterCount - 1, (curPage + 1)*PER_PAGE_NUM - 1); i++)
			{
				cardlist.Add(null);
			}
		}
		
		SetItems(cardlist, viewmode);
		SetPageLabel();
		cardCountLabel.text = string.Format("{0}/{1}", player.GetCardCount(), player.MaxCharacterCount);
	}


	public void SetItems(List<TeamCharacter> itemlist, MainMenu.HeroListMode viewmode)
	{
		ClearBag();
		for(int i = 0; i < itemlist.Count; i++)
		{
			// Zero-padded names such as card_007 make the table's alphabetical sort match list
			// order; unpadded, card_10 would sort before card_9.
			string instanceName = string.Format("card_{0:D3}", i);
			GameObject cardItem = UISystem.Instance.LoadUIPrefab(instanceName, itemGrid, "UIPrefabs/CardItemTemplate");
			CardItemUI cardItemUI = cardItem.GetComponent<CardItemUI>();
			// A null entry is passed through as an empty slot.
			cardItemUI.SetCardInBag(itemlist[i], viewmode, null);
		}
		
		UITable uitable = itemGrid.GetComponent<UITable>();
		uitable.sorting = UITable.Sorting.Alphabetic;
		uitable.repositionNow = true;
	}
	
	public CardItemUI GetCardByGridIndex(int index)
	{
		return itemGrid.transform.GetChild(index).gameObject.GetComponent<CardItemUI>();
	}
	public CardItemUI GetCardByCharacterId(System.Predicate<CardItemUI> match)
	{
		// Only cells that hold a card are searched. The result is null when none matches the
		// predicate.
		List<CardItemUI> cardlist = new List<CardItemUI>();
		for(int i = 0; i < itemGrid.transform.childCount; i++)
		{
			CardItemUI card = itemGrid.transform.GetChild(i).gameObject.GetComponent<CardItemUI>();
			if(card != null && card.GetCard() != null)
			{
				cardlist.Add(card);
			}
		}
		return cardlist.Find(match);
	}
	
	public void ClearBag()
	{
		// Every rebuild destroys all previous cells first, so SetItems never appends to an old
		// page.
		UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
	}
	
	public void ReactionButtonClicked()
	{
		// Both levelup modes confirm the levelup, EvolutionTarget goes to the evolution tab, and
		// every other mode goes to the team screen.
		if(curMode == MainMenu.HeroListMode.LevelupMaterial)
		{
			MainMenu.instance.OnLevelupConfirm();
		}
		else if(curMode == MainMenu.HeroListMode.EvolutionTarget)
		{
			MainMenu.instance.OnEvoTab();
		}
		else if(curMode == MainMenu.HeroListMode.LevelupTarget)
		{
			MainMenu.instance.OnLevelupConfirm();
		}
		else
		{
			MainMenu.instance.OnMyTeam();
		}
	}
	

	private void EnableTabAgent(MainMenu.HeroListMode viewmode)
	{
		Debug.Log("PocketUI.EnableTabAgent");
		// These modes show the display/sell tabs and BuildTeam shows the build-team tabs. The
		// activeSelf checks skip SetActive when the state already matches.
		if (viewmode == MainMenu.HeroListMode.Display
			|| viewmode == MainMenu.HeroListMode.Sell
			|| viewmode == MainMenu.HeroListMode.LevelupTarget
			|| viewmode == MainMenu.HeroListMode.EvolutionTarget
			|| viewmode == MainMenu.HeroListMode.LevelupMaterial)
		{
			if (buildTeamTab.gameObject.activeSelf) {
				buildTeamTab.gameObject.SetActive (false);
			}
			if (!displayAndSellTab.gameObject.activeSelf) {
				displayAndSellTab.gameObject.SetActive (true);
			}
		}
		else if (viewmode == MainMenu.HeroListMode.BuildTeam) 
		{
			if (displayAndSellTab.gameObject.activeSelf) {
				displayAndSellTab.gameObject.SetActive (false);
			}
			if (!buildTeamTab.gameObject.activeSelf) {
				buildTeamTab.gameObject.SetActive (true);
			}
		}
	}
	
	private void EnableFooter(MainMenu.HeroListMode viewmode)
	{
		// Each listed mode shows exactly one footer: card count, sell totals or material totals.
		if(viewmode == MainMenu.HeroListMode.Display 
			|| viewmode == MainMenu.HeroListMode.BuildTeam
			|| viewmode == MainMenu.HeroListMode.EvolutionTarget
			|| viewmode == MainMenu.HeroListMode.LevelupTarget)
		{
			cardCountFooter.SetActive(true);
			sellFooter.SetActive(false);
			materialFooter.SetActive(false);
		}
		else if(viewmode == MainMenu.HeroListMode.Sell)
		{
			cardCountFooter.SetActive(false);
			sellFooter.SetActive(true);
			materialFooter.SetActive(false);
		}
		else if(viewmode == MainMenu.HeroListMode.LevelupMaterial)
		{
			cardCountFooter.SetActive(false);
			sellFooter.SetActive(false);
			materialFooter.SetActive(true);
		}
	}
	
	public void OnSortButtonClicked()
	{
		// Cycles the order's integer value through 0, 1, 2 and 3, then wraps back to 0.
		curSortOrder = (Player.CardSortOrder)(((int)curSortOrder + 1) % 4);
		ShowBag(curMode);
	}
	
	public void OnLeftPageClicked()
	{
		// The page stays within 0 to GetMaxPage.
		curPage = Mathf.Max(0, curPage - 1);
		ShowBag(curMode);
	}
	
	public void OnRightPageClicked()
	{
		curPage = Mathf.Min(GetMaxPage(), curPage + 1);
		ShowBag(curMode);
	}
	
	public int GetMaxPage()
	{
		int mycardcount = GameManager.GetInstance().CurrentPlayer.MaxCharacterCount;
		// Pages are counted from capacity, not from owned cards: a capacity of 50 gives 49 / 20 =
		// 2, so three pages.
		int page = (mycardcount - 1) / PER_PAGE_NUM;
		return page;
	}
	
	public void SetPageLabel()
	{
		// Shown one-based, for example "1/3".
		pageLabel.text = string.Format("{0}/{1}", curPage + 1, GetMaxPage() + 1);
	}
	
	public void SetOrderName()
	{
		if(curSortOrder == Player.CardSortOrder.Level)
		{
			sortLabel.text = LocalizationX.instance.Get("BAG_ORDER_LEVEL");
		}
		else if(curSortOrder == Player.CardSortOrder.FeedPoint)
		{
			sortLabel.text = LocalizationX.instance.Get("BAG_ORDER_FEED");
		}
		else if(curSortOrder == Player.CardSortOrder.Color)
		{
			sortLabel.text = LocalizationX.instance.Get("BAG_ORDER_COLOR");
		}
		else if(curSortOrder == Player.CardSortOrder.Time)
		{
			sortLabel.text = LocalizationX.instance.Get("BAG_ORDER_TIME");
		}
	}
	
	public void SetMaterialInfo()
	{
		int point = 0;
		for(int i = 0; i < GameManager.GetInstance().ElementHeroes.Count; i++)
		{
			TeamCharacter card = GameManager.GetInstance().CurrentPlayer.GetCardById(GameManager.GetInstance().ElementHeroes[i]);
			// Sums the feed points of all selected material cards; the same sum is shown as both
			// cost and exp.
			point += card.GetFeedPoint();
		}
		materialCostLabel.text = point.ToString();
		materialExpLabel.text = point.ToString();
		materialCountLabel.text = GameManager.GetInstance().ElementHeroes.Count.ToString();
	}
	
	public void SetSellInfo()
	{
		int coin = 0;
		for(int i = 0; i < MainMenu.instance.SellHeroList.Count; i++)
		{
			// Sums the sell price of every card in the sell selection.
			coin += MainMenu.instance.SellHeroList[i].PriceOnSell();
		}
		sellValueLabel.text = coin.ToString();
		sellCountLabel.text = MainMenu.instance.SellHeroList.Count.ToString();
	}
}
