/*
 * Shows granted rewards as tiles in a grid and, for most reward kinds, also applies them to the
 * player. AddRewardList and AddGuildReward change the player's balances or card list, then call
 * the AddReward overloads; each overload loads one ItemDescTemplate prefab under itemGrid and
 * fills it. Display then lays the grid out in one or two columns and moves it so its contents sit
 * centred on CenterAnchor. OnDisplayAreaClicked destroys the tiles and hides the background; until
 * it runs, rewards from further calls join the same grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RewardDisplayUI : MonoBehaviour {
	public GameObject itemGrid;
	public Transform CenterAnchor;
	public GameObject background;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetVisible(bool visible_)
	{
		gameObject.SetActive(visible_);
	}

	public void EnableBackground(bool enable_)
	{
		background.SetActive(enable_);
	}

	/// <summary>
	/// The bounds from UITools.CalcWrapBounds are treated as local to itemGrid: their centre is
	/// converted to world space, and the gap to the anchor is added to the grid's position. With
	/// the centre at (2,1,0), the anchor at (0,0,0) and the grid at (5,5,0), the grid moves to
	/// (3,4,0).
	/// </summary>
	void FixGridRootPosition()
	{
		  Bounds b = UITools.CalcWrapBounds (itemGrid, false, false);
          Vector3 newBottomLeftCenter = itemGrid.transform.TransformPoint(b.center);
		  Debug.Log(b.center);

		
		itemGrid.transform.position = (itemGrid.transform.position + (CenterAnchor.transform.position - newBottomLeftCenter));
	}
	
	/// <summary>
	/// Wraps GetCharacter(characterid, 1) in a TeamCharacter whose Id is the character id itself.
	/// It adds that to the player's list, sets its found flag, then shows one card tile and calls
	/// Display without calling SetVisible(true).
	/// </summary>
	public void AddGuildReward(int characterid,ref Player player)
	{
		RewardDisplayUI ui = this;
		GameManager gamemanager = GameManager.GetInstance();
		Character units = gamemanager.CharacterContainer.GetCharacter(characterid, 1);
		TeamCharacter teamChar = new TeamCharacter(units);
        teamChar.Id = characterid;
        teamChar.PlayerId = player.PlayerId;
        teamChar.ObtainDate = ServerTime.GetNewTime().Now;
        player.MyCharacter.Add(teamChar);
        player.SetHeroFoundFlag(teamChar.CharacterId);
        Debug.Log(teamChar.CharacterId);
		string txt = string.Format(LocalizationX.instance.Get("CHILL_CARD"),teamChar.Name);
		ui.AddReward(units,1);
		ui.Display();
	}

	/// <summary>
	/// A null list returns at once and leaves the UI unchanged. Otherwise the UI is made visible
	/// and each entry is applied in order. Display runs after every entry, including types outside
	/// the switch cases, so three rewards start three layout passes and the last one covers all
	/// tiles.
	/// </summary>
	public void AddRewardList(List<RewardData> rewardlist,ref Player player,TaskProgress targetTask,List<BookConsumeRecord> listBookConsumeRecord = null)
	{
		if(rewardlist == null)
		{
			return;
		}
		
		GameManager gamemanager = GameManager.GetInstance();
		RewardDisplayUI ui = this;
		if(rewardlist!=null)
		{
			ui.SetVisible(true);
			for(int i = 0;i < rewardlist.Count;i++)
			{
				RewardData r = rewardlist[i];
                Debug.Log("after receive " + r.RewardType);
				switch(r.RewardType)
				{
				// Gold, Diamond and GuildCoin each add the summed count of their item id to the
				// matching player balance and show one tile with that sum.
				case RewardType.Gold:
					int icoin = r.GetCountByItemId(Constants.ITEMID_GOLD);
					player.Coin+=icoin;
					string txtcoin = string.Format(LocalizationX.instance.Get("CHILL_COIN"),icoin);
					ui.AddReward(EItemType.Gold,icoin);
					break;
				case RewardType.Diamond:
					int idiamond = r.GetCountByItemId(Constants.ITEMID_DIAMOND);
					player.Diamond+=idiamond;
					string txtdiamond = string.Format(LocalizationX.instance.Get("CHILL_DIAMOND"),idiamond);
					ui.AddReward(EItemType.Diamond,idiamond);
					break;
				case RewardType.Card :
					// The three clauses reduce to one rule: the card is granted unless the player
					// has a time card reward, the task is a time reward task and FirstFinished
					// returns false. targetTask is read only when HasTimeCardReward is true, so it
					// may be null only when that is false.
					if(!player.HasTimeCardReward() || (player.HasTimeCardReward() && targetTask.FirstFinished() && targetTask.IsTimeRewardTask()) || 
                                                     (player.HasTimeCardReward() && !targetTask.IsTimeRewardTask()))
					{
                        Debug.Log("Task Reward Receive Card");
						int uid = 0;
						int cardid = 0;
						// The receive string must hold "uid-cardid". If it does not, this break
						// leaves the switch but not the loop: no card is granted, yet Display
						// still runs for this entry.
						if(!r.TryGetRandomCard(out uid,out cardid))
						{
							break;
						}
                        Character units = gamemanager.CharacterContainer.GetCharacter(cardid, 1);
                        
                        TeamCharacter teamChar = new TeamCharacter(units);
                        teamChar.Id = uid;
                        teamChar.PlayerId = player.PlayerId;
                        teamChar.ObtainDate = ServerTime.GetNewTime().Now;
                        player.MyCharacter.Add(teamChar);
                        player.SetHeroFoundFlag(teamChar.CharacterId);
                        Debug.Log(teamChar.CharacterId);
						string txt = string.Format(LocalizationX.instance.Get("CHILL_CARD"),teamChar.Name);
						ui.AddReward(units,1);
					}
					break;
                case RewardType.RandomCard:
					// RandomCard needs at least one item record before it is considered, but the
					// card itself is still read from the receive string, not from items.
					if(r.items!=null && r.items.Count>0)
					{
						if(!player.HasTimeCardReward() || (player.HasTimeCardReward() && targetTask.FirstFinished() && targetTask.IsTimeRewardTask()) || 
                                                     (player.HasTimeCardReward() && !targetTask.IsTimeRewardTask()))
						{
                            Debug.Log("random card "+r.RecieveDta);
                            int uid = 0;
                            int cardid = 0;
                            if (!r.TryGetRandomCard(out uid, out cardid))
                            {
                                break;
                            }
                            Character units = gamemanager.CharacterContainer.GetCharacter(cardid, 1);
                            
                            TeamCharacter teamChar = new TeamCharacter(units);
                            teamChar.Id = uid;
                            teamChar.PlayerId = player.PlayerId;
                            teamChar.ObtainDate = ServerTime.GetNewTime().Now;
                            player.MyCharacter.Add(teamChar);
                            player.SetHeroFoundFlag(teamChar.CharacterId);
                            Debug.Log("random card " + teamChar.Name);
                            string txt = string.Format(LocalizationX.instance.Get("CHILL_CARD"), teamChar.Name);
                            ui.AddReward(units, 1);
						}
					}
					break;
                case RewardType.Book:
					// Book ignores the reward entry and shows one tile with count 1 for each
					// product found from listBookConsumeRecord, changing no player balance here; a
					// null or empty list shows nothing.
					if(listBookConsumeRecord != null && listBookConsumeRecord.Count>0)
                    {
                        List<ProductItem> listProductItem = SellItemUI.GetProductItemByBookId(listBookConsumeRecord);
                        for (int j = 0; j < listProductItem.Count; j++)
                        {
                            AddReward(listProductItem[j], 1);
                        }      
                    }
                    break;
                case RewardType.GuildCoin:
                    int icoin3 = r.GetCountByItemId(Constants.ITEMID_GUILDCOIN);
                    player.GuildCoin+=icoin3;
                    ui.AddReward(EItemType.GuildCoin,icoin3);
                    break;
				}

				ui.Display();
			}
		}
	}

	public void AddReward(EItemType itemtype,int count)
	{
		// Tiles are named by position, so with three children already under itemGrid the new tile
		// is named "4". An item type missing from the branches below leaves the loaded tile
		// unfilled.
		int childcount = itemGrid.transform.childCount + 1;
		GameObject go = UISystem.Instance.LoadUIPrefab(childcount.ToString(), itemGrid, "UIPrefabs/ItemDescTemplate");
		ItemDescTemplate itemtemplate = go.GetComponent<ItemDescTemplate>();
		if(itemtype == EItemType.Diamond)
		{
			itemtemplate.SetCoinOrDiamondItem(EItemType.Diamond,count);
		}
		else if(itemtype == EItemType.Gold)
		{
			itemtemplate.SetCoinOrDiamondItem(EItemType.Gold,count);
		}
        else if (itemtype == EItemType.DiamondIcon1)
        {
            itemtemplate.SetCoinOrDiamondItem(EItemType.DiamondIcon1, count);
        }
        else if (itemtype == EItemType.DiamondIcon2)
        {
            itemtemplate.SetCoinOrDiamondItem(EItemType.DiamondIcon2, count);
        }
        else if (itemtype == EItemType.DiamondIcon3)
        {
            itemtemplate.SetCoinOrDiamondItem(EItemType.DiamondIcon3, count);
        }
        else if (itemtype == EItemType.DiamondIcon4)
        {
            itemtemplate.SetCoinOrDiamondItem(EItemType.DiamondIcon4, count);
        }
        else if (itemtype == EItemType.DiamondIcon5)
        {
            itemtemplate.SetCoinOrDiamondItem(EItemType.DiamondIcon5, count);
        }
        else if (itemtype == EItemType.DiamondIcon6)
        {
            itemtemplate.SetCoinOrDiamondItem(EItemType.DiamondIcon6, count);
        }
        else if (itemtype == EItemType.GuildCoin)
        {
            itemtemplate.SetCoinOrDiamondItem(EItemType.GuildCoin, count);
        }
	}

	public void AddReward(Character card,int count)
	{
		int childcount = itemGrid.transform.childCount + 1;
		GameObject go = UISystem.Instance.LoadUIPrefab(childcount.ToString(), itemGrid, "UIPrefabs/ItemDescTemplate");
		ItemDescTemplate itemtemplate = go.GetComponent<ItemDescTemplate>();
		itemtemplate.SetCardItem(card,count);
	}
	
	public void AddReward(ProductItem product,int count)
	{
		// Product tiles all share the fixed name ItemDescTemplate instead of a position number.
		GameObject go = UISystem.Instance.LoadUIPrefab("ItemDescTemplate", itemGrid, "UIPrefabs/ItemDescTemplate");
		ItemDescTemplate itemtemplate = go.GetComponent<ItemDescTemplate>();
		itemtemplate.SetProductItem(product,count);
	}
	
	public void AddReward(ProductItem product,string sdesc)
	{
		GameObject go = UISystem.Instance.LoadUIPrefab("ItemDescTemplate", itemGrid, "UIPrefabs/ItemDescTemplate");
		ItemDescTemplate itemtemplate = go.GetComponent<ItemDescTemplate>();
		itemtemplate.SetProductItem(product,sdesc);
	}
	
	/// <summary>
	/// Unity runs a coroutine up to its first yield inside StartCoroutine, so the layout is
	/// finished before Display returns.
	/// </summary>
	public void Display()
	{
		EnableBackground(true);
		StartCoroutine(DisplayYield());
	}

	private void DestroyItems()
	{
		UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
	}

	IEnumerator DisplayYield()
	{
		// Five or fewer tiles use one column and six or more use two. FixGridRootPosition must
		// follow Reposition, because it centres the bounds of the tiles after they have been laid
		// out.
		int childcount = itemGrid.transform.childCount;
		Debug.Log(childcount);
		UITable uitable = itemGrid.GetComponent<UITable>();
		if(childcount <= 5)
		{
			uitable.columns = 1;
		}
		else
		{
		    uitable.columns = 2;
		}
		uitable.Reposition();
        FixGridRootPosition();
		yield return null;
	}
	
	/// <summary>
	/// Clears every tile and hides the background but leaves this GameObject active.
	/// </summary>
	public void OnDisplayAreaClicked()
	{
		DestroyItems();
		this.EnableBackground(false);
	}

}
