/*
 * Drives the shop's item grid and the diamond purchase flow for each item. CreateShopItems fills
 * the grid with one SellItemUI per ShopSystem item, ordered by showrank. A click stores the item
 * in mCurItem and reloads the player through LoadPlayer1; LoadHero then checks the diamond balance
 * and shows a confirmation. Confirming a normal item runs a Buy method that first changes
 * CurrentPlayer locally and then saves it with a new guid. BuyNormalItemAfter either shows the
 * reward or undoes those exact changes and offers a retry. Books instead save a consume record,
 * and their price is deducted only after the server accepts it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ShopInventoryUI : MonoBehaviour
{


    /// <summary>
    /// This field initializer runs when the component is created, so the GameManager instance must
    /// already be reachable at that point.
    /// </summary>
    protected GameManager gameManager = GameManager.GetInstance();

    public GameObject inventoryGrid;

    /// <summary>
    /// Set on every click and read again by every later buy and callback step, so all of them act
    /// on the most recently clicked item.
    /// </summary>
    private SellItemUI mCurItem;
    /// <summary>
    /// Holds the buy method that was last confirmed, so the OK button on the network-error tip can
    /// run it again.
    /// </summary>
    private Utils.GeneralDelegate BuyItemCallback;

    // Use this for initialization
    void Start()
    {
        UIGrid grid = inventoryGrid.GetComponent<UIGrid>();
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = ShopItemCompareFunc;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public SellItemUI CreateItem(ProductItem productItem, GameObject itemParent)
    {
        // The prefab is loaded under itemParent, which places the new item in the grid.
        GameObject itemobj = UISystem.Instance.LoadUIPrefab("SellItemUI", itemParent, "UIPrefabs/SellItemTemplate");
        SellItemUI sellitem = itemobj.GetComponent<SellItemUI>();
		sellitem.SetProductItem(productItem, true);

        return sellitem;

    }

    //----------------------------

    public void CreateShopItems ()
    {
        // Existing children are cleared first, so calling this again does not duplicate entries.
        DestoryItems();
        List<ProductItem> items = ShopSystem.Instance.GetShopItemList();

        foreach (ProductItem item in items)
        {
            SellItemUI selItem = CreateItem(item, inventoryGrid);
            selItem.BindClickedCallback(OnShopItemClicked);

        }

        // The sorter is assigned here as well, which covers a call that arrives before Start has
        // run.
        inventoryGrid.GetComponent<UIGrid>().onCustomSort = ShopItemCompareFunc;
        inventoryGrid.GetComponent<UIGrid>().repositionNow = true;

    }

    public void DestoryItems ()
    {
        // Children are walked from the last index down, so removing one never shifts an index
        // still to be visited; with 3 children, the visits are 2, 1, 0.
        for (int i = inventoryGrid.transform.childCount; i > 0; i--)
        {
            UISystem.Instance.DestroyUIPrefab(inventoryGrid.transform.GetChild(i - 1).gameObject);
        }

    }
    public void LoadHero()
    {
        Player player = GameManager.GetInstance().CurrentPlayer;

        // The balance is taken from TempPlayer, and every buy method copies it again before
        // charging.
        player.Diamond = gameManager.TempPlayer.Diamond;

        ProductItem productItem = mCurItem.GetProductItem();
        if (productItem == null)
        {
            return;
        }

        // For example, a balance of 50 against a price of 80 shows the shortage tip, and its buy
        // button opens the diamond menu.
        if (player.Diamond < productItem.diamond_value)
        {
            string wordDifPrice = LocalizationX.instance.Get("NEED_DIAMOND_ITEM");
            wordDifPrice = string.Format(wordDifPrice, productItem.diamond_value, IdStringTable.Instance.GetString(productItem.title));

            GameLoadingPopupManager.Instance.ShowTip(wordDifPrice, null, ToDiamondMenu, GameLoadingPopup.ButtonStyle.OKBUY);
            //玛雅币不足，请先购买
        }
        else
        {  
            //弹窗是否确定购买，显示英文
            string wordAre = LocalizationX.instance.Get("SHOP_ARE_YOU_SURE");
            wordAre = string.Format(wordAre, productItem.diamond_value, IdStringTable.Instance.GetString(productItem.title));
       
            //核对物品，购买
            if (ShopSystem.Instance.IsBook(productItem.internal_id))
            {
                GameLoadingPopupManager.Instance.ShowTip(wordAre, BuyBook, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
            }
            else
            {
                // An id not listed here shows no popup at all.
                switch (productItem.internal_id)
                {
                    case 100001:
                        // With Stamina 100, a CurrentStamina of 85 gives 105 > 100, so the
                        // "enough" tip shows instead; at 80 the sum is exactly 100 and the
                        // purchase is allowed.
                        if (player.CurrentStamina + 20 > player.Stamina)                
                        {
                            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("SHOP_STAMINA_ENOUGH"), null, null, GameLoadingPopup.ButtonStyle.OK);
                        }
                        else
                        {
                            GameLoadingPopupManager.Instance.ShowTip(wordAre, BuyStaminaPotion, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
                            BuyItemCallback = BuyStaminaPotion;
                        }
                        break;
                    case 100013:
                        if (player.CurrentStamina + 10 > player.Stamina)
                        {
                            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("SHOP_STAMINA_ENOUGH"), null, null, GameLoadingPopup.ButtonStyle.OK);
                        }
                        else
                        {
                            GameLoadingPopupManager.Instance.ShowTip(wordAre, BuyStaminaPotion, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
                            BuyItemCallback = BuyStaminaPotion;
                        }
                        break;
                    case 100003:
                        GameLoadingPopupManager.Instance.ShowTip(wordAre, BuyBagSlot, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
                        BuyItemCallback = BuyBagSlot;
                        break;
                    case 100002:
                    case 100011:
                    case 100012:
                        GameLoadingPopupManager.Instance.ShowTip(wordAre, BuyCoin, null, GameLoadingPopup.ButtonStyle.OKCANCEL);
                        BuyItemCallback = BuyCoin;
                        break;
                }
            }
            

        }

    }

    public void OnShopItemClicked()
    {
        mCurItem = UIEventTrigger.current.gameObject.GetComponent<SellItemUI>();

        Player player = GameManager.GetInstance().CurrentPlayer;

        StartCoroutine(gameManager.LoadPlayer1(player.PlayerId, LoadHero));
    }
    //------
    private void BuyStaminaPotion()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        Player curPlayer = GameManager.GetInstance().CurrentPlayer;
        curPlayer.Diamond = gameManager.TempPlayer.Diamond;

        // Ids other than these two leave num at 0, so only diamonds change.
        int num = 0;
        switch (mCurItem.GetProductItem().internal_id)
        {
            case 100001:
                num = 20;
                break;
            case 100013:
                num = 10;
                break;
        }
        curPlayer.CurrentStamina += num;
        // The local change comes before the save; BuyNormalItemAfter reverses it if the save
        // fails.
        curPlayer.Diamond -= mCurItem.GetProductItem().diamond_value;

        // Each attempt, including a retry, sends a new guid.
        string guid = System.Guid.NewGuid().ToString();

       StartCoroutine(GameManager.GetInstance().GuidSavePlayerNew(curPlayer, false, guid, BuyNormalItemAfter));
    }

    private void BuyCoin()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        Player curPlayer = GameManager.GetInstance().CurrentPlayer;
        curPlayer.Diamond = gameManager.TempPlayer.Diamond;

        int num = 0;
        switch (mCurItem.GetProductItem().internal_id)
        {
            case 100002:
                num = 2000;
                break;
            case 100011:
                num = 20000;
                break;
            case 100012:
                num = 100000;
                break;
        }
        curPlayer.Coin += num;

        curPlayer.Diamond -= mCurItem.GetProductItem().diamond_value;

        string guid = System.Guid.NewGuid().ToString();

        StartCoroutine(GameManager.GetInstance().GuidSavePlayerNew(curPlayer, false, guid, BuyNormalItemAfter));
    }
	
	private void BuyBagSlot()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        Player curPlayer = GameManager.GetInstance().CurrentPlayer;
        curPlayer.Diamond = gameManager.TempPlayer.Diamond;
		
		// The +5 here must match the -5 rollback in BuyNormalItemAfter.
		curPlayer.MaxCharacterCount += 5;
        curPlayer.Diamond -= mCurItem.GetProductItem().diamond_value;

        string guid = System.Guid.NewGuid().ToString();

        StartCoroutine(GameManager.GetInstance().GuidSavePlayerNew(curPlayer, false, guid, BuyNormalItemAfter));
    }

    private void BuyNormalItemAfter(NetSystem.Message netmsg)
    {
        // On success, item ids 100001, 100003 and 100013 are shown as the item itself, and the
        // coin ids are shown as the same gold amounts that BuyCoin added.
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();

            RewardDisplayUI rewardUI = MainMenu.instance.rewardDisplayUIScript;
            ProductItem item = mCurItem.GetProductItem();


            switch (item.internal_id)
            {
                case 100001:
                case 100003:
                case 100013:
                    rewardUI.AddReward(item, 1);
                    break;
                case 100002:
                    rewardUI.AddReward(EItemType.Gold, 2000);
                    break;
                case 100011:
                    rewardUI.AddReward(EItemType.Gold, 20000);
                    break;
                case 100012:
                    rewardUI.AddReward(EItemType.Gold, 100000);
                    break;
            }
            rewardUI.Display();
            MainMenu.instance.header.DisplayPlayer();
        }
        else
        {
            // The reversal subtracts exactly what the Buy methods added and refunds diamond_value,
            // so the amounts in those methods and here must change together.
            Player curPlayer = GameManager.GetInstance().CurrentPlayer;
            switch (mCurItem.GetProductItem().internal_id)
            {
                case 100001:
                    curPlayer.CurrentStamina -= 20;
                    break;
                case 100013:
                    curPlayer.CurrentStamina -= 10;
                    break;
                case 100003:
                    curPlayer.MaxCharacterCount -= 5;
                    break;
                case 100002:
                    curPlayer.Coin -= 2000;
                    break;
                case 100011:
                    curPlayer.Coin -= 20000;
                    break;
                case 100012:
                    curPlayer.Coin -= 100000;
                    break;
            }
            curPlayer.Diamond += mCurItem.GetProductItem().diamond_value;
            // OK reruns the stored buy method, which copies the balance from TempPlayer again and
            // reapplies the change.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), BuyItemCallback, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }

    private void BuyBook()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        Player curPlayer = GameManager.GetInstance().CurrentPlayer;
        // Unlike the other buy methods, this one leaves the local balance untouched until the
        // server replies.
        BookConsumeRecord bookConsume = new BookConsumeRecord();
        bookConsume.PlayerId = curPlayer.PlayerId;
        bookConsume.BookId = ShopSystem.Instance.GetBookIdByInternalId(mCurItem.GetProductItem().internal_id);
        string guid = System.Guid.NewGuid().ToString();
        StartCoroutine(GameManager.GetInstance().SaveBookConsumeRecrod(guid, bookConsume, AfterBuyBook));
    }

    private void AfterBuyBook(NetSystem.Message netmsg)
    {
        GameManager gameManager = GameManager.GetInstance();
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            // The book id comes from the reply data rather than from mCurItem.
            int bookid = netmsg.GetData<int>();
            BookInfo bookinfo = BookShelf.Instance.GetBookInfo(bookid);


            UserDataLogger.LogEvent("E_BUY_SUCCESS_BOOK_ID_" + bookinfo.BookId.ToString());
			
			string tip = LocalizationX.instance.Get("congratulationTitleBOOK");
            tip = string.Format(tip, bookinfo.Name);


            RewardDisplayUI rewardUI = MainMenu.instance.rewardDisplayUIScript;
            ProductItem item = mCurItem.GetProductItem();
            rewardUI.AddReward(item, 1);
            rewardUI.Display();

            // The charge is bookinfo.Price and is applied only after a NetOK reply.
            gameManager.CurrentPlayer.Diamond -= bookinfo.Price;

            // After the unlocked id is stored, ResortInventory refreshes item visibility and
            // layout.
            BookShelf.Instance.SaveUnlockedBookIds(new int[] { bookid });
            ResortInventory();
            MainMenu.instance.header.DisplayPlayer();
        }
        else
        {
            // A failed save offers a retry that builds a fresh record with a new guid.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), BuyBook, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }

    private void ToDiamondMenu()
    {
        MainMenu.instance.ShowShop();
        MainMenu.instance.shopScreen.OnMasonry();
    }
    //-----
    public void ResortInventory()
    {

        // The scroll view is expected on the grid's parent object.
        UIScrollView scrollView = inventoryGrid.transform.parent.gameObject.GetComponent<UIScrollView>();
        UIGrid grid = inventoryGrid.GetComponent < UIGrid > ();
        // Passing true includes inactive items, so a hidden item can become visible again.
        SellItemUI[] itemrow = grid.GetComponentsInChildren<SellItemUI>(true);
        foreach (SellItemUI item in itemrow)
        {
            item.CheckVisibility();
        }

        // The scroll position is reset before the grid is repositioned.
        scrollView.ResetPosition();
        grid.Reposition();
    }

    private int ShopItemCompareFunc(Transform l, Transform r)
    {
        SellItemUI litem = l.gameObject.GetComponent<SellItemUI>();
        SellItemUI ritem = r.gameObject.GetComponent<SellItemUI>();

        // Ascending showrank: for ranks 3 and 7 the result is -4, so the left item comes first.
        return (litem.GetProductItem().showrank - ritem.GetProductItem().showrank);

    }
}
