/*
 * A Unity component that owns the shopping state machine and the shop screen. Start wires the
 * state tree and starts it in the idle state. Update feeds it frame time. CreatePurchaseItems
 * builds diamond entries and fills the three time card rows. A click on an entry becomes a
 * ShoppingEvent for the machine. SaveBuyDiamondImpl sends curProductItem to the server, and
 * BuyDiamondAfter either reports success to the machine or offers a retry.
 */
using UnityEngine;
using System.Collections.Generic;


public class ShopSystemUI : MonoBehaviour 
{

    public ProductItem curProductItem;
    public GameObject diamondGrid;//玛雅石uigrid
    //时间卡相关
    public GameObject timeCardGrid;//时间卡UIgrid
    public TimeCardRowUI timeRow1Script;
    public TimeCardRowUI timeRow2Script;
    public TimeCardRowUI timeRow3Script;
    

    public StateChart.IStateMachine<ShoppingStateMachine> IShoppingFSM { get; set; }

    // Use this for initialization
	void Start () 
    {
        // The machine keeps a back reference to this component so its states can call back into
        // the UI.
        ShoppingStateMachine fsm = new ShoppingStateMachine();
        fsm.shopSystemUIScript = this;
        IShoppingFSM = fsm;

        // Each state takes its parent as its constructor argument. mainState is the root, and the
        // three Android states sit under sdkServerState, which enters checkLoginState first.
        ShoppingMainState mainState = new ShoppingMainState(null);
        ShoppingIdleState idleState = new ShoppingIdleState(mainState);
        ShoppingDiamondState diamondState = new ShoppingDiamondState(mainState);
        ShoppingMonthState monthState = new ShoppingMonthState(mainState);

        ShoppingSDKServerState sdkServerState = new ShoppingSDKServerState(mainState);
        Android.ShoppingCheckLoginState checkLoginState = new Android.ShoppingCheckLoginState(sdkServerState);
        sdkServerState.InitState = checkLoginState;
        Android.ShoppingRequestOrderState requestOrderState = new Android.ShoppingRequestOrderState(sdkServerState);
        Android.ShoppingPayProductState payProductState = new Android.ShoppingPayProductState(sdkServerState);

        ShoppingSaveLocalServerState saveLocalServerState = new ShoppingSaveLocalServerState(mainState);

        // The machine starts in the idle state; the other states are entered only through
        // transits.
        IShoppingFSM.Init(idleState);
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The frame time is taken from RealTime when the game ignores time scale, so the machine
        // keeps timing while the game is paused or slowed.
        IShoppingFSM.ProcessEvent(new UpdateEvent(!GameApplication.Instance.IsIngoreTimeScale ? Time.deltaTime : RealTime.deltaTime));
	}

    public SellItemUI CreateDiamondItem(ProductItem productItem, GameObject itemParent)
    {
        // Each entry is instantiated from the SellItemTemplate prefab under the given parent.
        // Leaving showCostIcon at its default means the entry shows the real price.
        GameObject itemobj = UISystem.Instance.LoadUIPrefab("SellItemUI", itemParent, "UIPrefabs/SellItemTemplate");
        SellItemUI sellitem = itemobj.GetComponent<SellItemUI>();
        sellitem.SetProductItem(productItem);

        return sellitem;
        
    }
    //----------------------------
    //生成商品列表
    public void CreatePurchaseItems()
    {
        // Existing entries are destroyed first, so rebuilding does not duplicate them.
        DestoryDiamondItems();
        List<ProductItem> purchases = ShopSystem.Instance.GetProductsByPlatform();
        
        foreach (ProductItem item in purchases)
        {

            // Expedition products and any product that is not a time card both end up in the
            // diamond grid with the same click handler.
            if (PurchaseTable.Instance.IsExpeditionProduct(item.internal_id))
            {
                SellItemUI selItem = CreateDiamondItem(item, diamondGrid);

                selItem.BindClickedCallback(OnPurchaseDiamondClicked);
            }
            else if (PurchaseTable.Instance.IsTimeCardReward(item.internal_id))
            {
                // The three row checks are separate ifs, so an item that matches several rows is
                // added to each. A row's description and time label are rewritten for every item
                // added to it.
                if (PurchaseTable.Instance.IsMonth1Reward(item.internal_id) || 
                    PurchaseTable.Instance.IsSeason1Reward(item.internal_id) || 
                    PurchaseTable.Instance.IsHalfYear1Reward(item.internal_id))
                {
                    timeRow1Script.AddItem(item);
                    timeRow1Script.SetDesc(LocalizationX.instance.Get("BUY_TIMECARD_1"));
                    timeRow1Script.SetTimeLabel(GetTimeLeftString(1));
                }
                if (PurchaseTable.Instance.IsMonth2Reward(item.internal_id) ||
                    PurchaseTable.Instance.IsSeason2Reward(item.internal_id) || 
                    PurchaseTable.Instance.IsHalfYear2Reward(item.internal_id))
                {
                    timeRow2Script.AddItem(item);
                    timeRow2Script.SetDesc(LocalizationX.instance.Get("BUY_TIMECARD_2"));
                    timeRow2Script.SetTimeLabel(GetTimeLeftString(2));
                }
                if (PurchaseTable.Instance.IsMonth3Reward(item.internal_id) ||
                    PurchaseTable.Instance.IsSeason3Reward(item.internal_id) ||
                    PurchaseTable.Instance.IsHalfYear3Reward(item.internal_id))
                {
                    timeRow3Script.AddItem(item);
                    timeRow3Script.SetDesc(LocalizationX.instance.Get("BUY_TIMECARD_3"));
                    timeRow3Script.SetTimeLabel(GetTimeLeftString(3));
                }

                
                
            }
            else
            {
                SellItemUI selItem = CreateDiamondItem(item, diamondGrid);

                selItem.BindClickedCallback(OnPurchaseDiamondClicked);
            }


        }

        // With the custom sort, entries are ordered by showrank and laid out again.
        diamondGrid.GetComponent<UIGrid>().onCustomSort = ItemCompareFunc;
        diamondGrid.GetComponent<UIGrid>().repositionNow = true;

    }

    public void DestoryDiamondItems()
    {
        // Walks the children from last to first using index i - 1, so the remaining indices stay
        // valid even if a destroy detaches a child at once.
        for (int i = diamondGrid.transform.childCount; i > 0; i--)
        {
            UISystem.Instance.DestroyUIPrefab(diamondGrid.transform.GetChild(i - 1).gameObject);
        }

    }

    private int ItemCompareFunc(Transform l, Transform r)
    {
        SellItemUI litem = l.gameObject.GetComponent<SellItemUI>();
        SellItemUI ritem = r.gameObject.GetComponent<SellItemUI>();

        // Subtracting ranks sorts ascending: showrank 3 against 5 gives -2, so the rank 3 entry
        // comes first.
        return (litem.GetProductItem().showrank - ritem.GetProductItem().showrank);

    }

    //===========
    private string GetTimeLeftString(int type)
    {
        Player curPlayer = GameManager.GetInstance().CurrentPlayer;
        string tlString = LocalizationX.instance.Get("TIMECARD_TIME_LEFT");
        // The text is built only when the player holds the card of the requested type; otherwise
        // the label is empty. The period name is the first that applies among month, season and
        // half year. It fills {0}, and the time left at the current server time fills {1}.
        if ((curPlayer.HasTimeCard1() && type == 1) || (curPlayer.HasTimeCard2() && type == 2) || (curPlayer.HasTimeCard3() && type == 3) )
        {
            string month = string.Empty;
            if (curPlayer.HasMonthReward())
            {
                month = LocalizationX.instance.Get("TIMECARD_MONTH");
            }
            else if (curPlayer.HasSeasonReward())
            {
                month = LocalizationX.instance.Get("TIMECARD_SEASON");
            }
            else if (curPlayer.HasHalfYearReward())
            {
                month = LocalizationX.instance.Get("TIMECARD_HALFYEAR");
            }
            tlString = string.Format(tlString, month, curPlayer.TimeCardTimeLeft(ServerTime.GetNewTime().Now));
        }
        else
        {
            tlString = string.Empty;
        }
        
        return tlString;
    }


    #region 购买玛雅石

    public void OnPurchaseDiamondClicked()
    {
   
        GameManager gameManager = GameManager.GetInstance();

        Debug.Log("OnPurchaseDiamondClicked: " + UIEventTrigger.current.gameObject.name);

        // UIEventTrigger.current is the entry that was clicked, and its sellid is looked up again
        // in the purchase table.
        SellItemUI item = UIEventTrigger.current.gameObject.GetComponent<SellItemUI>();
        ProductItem productItem = ShopSystem.Instance.GetProductByInteralId(item.sellid);

        GameApplication.Instance.Log(item.sellid + ": " + productItem.product_id);

        Debug.Log("OnPurchaseDiamondClicked " + item.sellid + ": " + productItem.product_id);

        OnPurChaseDiamond(productItem);

    }

    //--------
    public void OnPurChaseDiamond(ProductItem productItem)
    {
        // The purchase is handed to the state machine rather than started here.
        IShoppingFSM.ProcessEvent(new ShoppingEvent(productItem));
    }

    public void SaveBuyDiamond(ProductItem productitem)
    {
        // SaveBuyDiamondImpl builds its message from curProductItem, so that field must be set
        // before this is called.
        GameManager gameManager = GameManager.GetInstance();
        SaveBuyDiamondImpl();
    }

    private void SaveBuyDiamondImpl()
    {
        GameApplication.Instance.Log("SaveBuyDiamondImpl");

        GameLoadingPopupManager.Instance.ShowLoadingPopup();

        GameManager gameManager = GameManager.GetInstance();

        NetSystem.Message netmsg = new NetSystem.Message();

        ShoppingMsg shoppingMsg = new ShoppingMsg();
        shoppingMsg.PlayerId = gameManager.CurrentPlayer.PlayerId;
        // Reading curProductItem here needs it to be set; BuyDiamondAfter sets it back to null
        // after a successful save.
        shoppingMsg.productId = curProductItem.product_id;
        shoppingMsg.InternalId = curProductItem.internal_id;
        shoppingMsg.diamond = curProductItem.diamond_value;
        shoppingMsg.TimeStamp = ServerTime.GetNewTime().Now;
        shoppingMsg.PlatformId = curProductItem.platform;
        // The SDK channel id is sent as the proxy company string.
        shoppingMsg.ProxyCompony = anysdk.AnySDK.getInstance().getChannelId().ToString();
        netmsg.SetData<ShoppingMsg>(shoppingMsg);

        GameApplication.Instance.LogObject(shoppingMsg);

        // The send runs as a coroutine on this component, and BuyDiamondAfter receives the reply.
        StartCoroutine(gameManager.SendShoppingMsg(netmsg, BuyDiamondAfter));
    }

    private void BuyDiamondAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameLoadingPopupManager.Instance.HideLoadingPopup();

            // On success the loading popup is hidden and the data from the returned message goes
            // to the machine. Clearing curProductItem means a later save needs a new product set
            // first.
            IShoppingFSM.ProcessEvent(new ShoppingSaveToLocalServerSuccessEvent(netmsg.GetData<ShoppingMsg>()));

            curProductItem = null;
        }
        else
        {
            // On failure the loading popup is only hidden here when the save succeeds. The tip's
            // OK button calls SaveBuyDiamondImpl again, which resends the same curProductItem.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), SaveBuyDiamondImpl, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }
    #endregion

}
