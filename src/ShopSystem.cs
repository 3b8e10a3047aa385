/*
 * A lazily created singleton in front of PurchaseTable. It queries products under the fixed
 * platform string "android", or "all" for the shop list. It also maps book internal ids to book
 * ids and forwards state chart events to the shopping machine of the ShopSystemUI in the scene.
 * SellItem only holds four private fields.
 */
using UnityEngine;
using System.Collections.Generic;


public class SellItem
{
    int sellId;
    int itemId;
    int gold;
    int diamond;
}

public class ShopSystem
{
    #region Singleton

    static ShopSystem mInstance;

    public static ShopSystem Instance
    {
        get 
        {
            if (mInstance == null)
            {
                mInstance = new ShopSystem();
            }
            return mInstance;
        }

    }

    #endregion

    private bool loginSuccess = false;

    /// <summary>
    /// This property and LoginSuccess are only stored here; ShopSystem reads neither of them.
    /// </summary>
    public bool InitAnySDKSuccess { get; set; }

    public bool LoginSuccess
    {
        get { return loginSuccess; }
        set { loginSuccess = value; }
    }

    private string splatform = "android";

    public void Init()
    {
        //读取数据表
        LoadPurchaseTable();
    }
    
    /// <summary>
    /// 读取商品列表
    /// </summary>
    public void LoadPurchaseTable()
    {
        PurchaseTable.Instance.LoadTable();
    }

    /// <summary>
    /// 通过商品Id获取对应的商品
    /// </summary>
    /// <param name="productid"></param>
    /// <returns></returns>
    public ProductItem GetProductByProductId(string productid)
    {
        ProductItem productitem = PurchaseTable.Instance.GetProductByProductId(productid, splatform);
        return productitem;
    }

    public ProductItem GetProductByInteralId(int internalid)
    {
        ProductItem productitem = PurchaseTable.Instance.GetProductByInteralId(internalid, splatform);
        return productitem;
    }

    /// <summary>
    /// 获取在指定平台下的商品列表
    /// </summary>
    /// <returns></returns>
    public List<ProductItem> GetProductsByPlatform()
    {
        return PurchaseTable.Instance.GetProductsByPlatform(splatform);
    }

    public List<ProductItem> GetShopItemList()
    {
        return PurchaseTable.Instance.GetProductsByPlatform("all");
    }

    /// <summary>
    /// Inclusive range, so the seven ids from 100004 to 100010 count as books.
    /// </summary>
    public bool IsBook(int internal_id)
    {
        return internal_id >= 100004 && internal_id <= 100010;
    }

    /// <summary>
    /// Subtracting 100003 maps 100004 to book 1 and 100010 to book 7; this is only meaningful for
    /// ids that pass IsBook.
    /// </summary>
    public int GetBookIdByInternalId(int internal_id)
    {
        return internal_id - 100003;
    }

    public void ProcessEvent(StateChart.IEvent evt)
    {
        // The shop UI is searched for on every call; when none is in the scene, the event is
        // dropped without notice.
        ShopSystemUI systemUI = GameObject.FindObjectOfType<ShopSystemUI>();
        if (systemUI != null)
        {
            systemUI.IShoppingFSM.ProcessEvent(evt);
        }
    }

}
