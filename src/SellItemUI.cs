/*
 * A Unity component for one shop entry. SetProductItem fills the labels and icons from a
 * ProductItem and copies its internal id into sellid, which click handlers read back to look the
 * product up. CheckVisibility hides entries with id 0, and book entries whose book is already
 * unlocked. A static helper maps book consumption records to fixed book products.
 */
using UnityEngine;
using System.Collections.Generic;

public class SellItemUI : MonoBehaviour
{
	public int sellid;
    private ProductItem mProductItem = null;
    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel costLabel;

    public UISprite itemIcon;
    public UISprite costIcon;
	// Use this for initialization
	void Start ()
    {	
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnEnable()
    {
    }

    void SetActive(bool bactived)
    {
        gameObject.SetActive(bactived);
    }

    public void SetProductItem(ProductItem item, bool showCostIcon = false)
    {
        mProductItem = item;
		// sellid mirrors the product's internal_id, which OnPurchaseDiamondClicked reads to find
		// the product again.
		sellid = mProductItem.internal_id;

		titleLabel.text = IdStringTable.Instance.GetString(item.title);
		
        // The localized description is used as a format string, with diamond_value filling its {0}
        // slot.
        descLabel.text = string.Format(IdStringTable.Instance.GetString(item.desc), item.diamond_value);
        // By default the cost label shows the real price after a yuan sign and hides the cost
        // icon; with showCostIcon it shows the diamond count beside the icon.
        if (!showCostIcon)
        {
            costLabel.text = string.Format("￥{0}", item.real_value);
            costIcon.gameObject.SetActive(false);
        }
        else
        {
            costLabel.text = item.diamond_value.ToString();
            costIcon.gameObject.SetActive(true);
        }
        itemIcon.spriteName = item.icon;

    }

    public ProductItem GetProductItem()
    {
        return mProductItem;
    }

    /// <summary>
    /// Returns null for a null or empty list. Otherwise it returns a list, empty if no record has
    /// BookId 4, 5 or 7, with one hard-coded product per matching record, so duplicate records give
    /// duplicate products.
    /// </summary>
    public static List<ProductItem> GetProductItemByBookId(List<BookConsumeRecord> listBookConsumeRecord)
    {
        List<ProductItem> list = null;
        if (listBookConsumeRecord != null && listBookConsumeRecord.Count > 0)
        {
            list = new List<ProductItem>();
            for (int i = 0; i <listBookConsumeRecord.Count; i++)
            {
                switch (listBookConsumeRecord[i].BookId)
                {
                    case 4://绿宝书特殊处理
                        list.Add(new ProductItem("110007", "all", 100007, 500, 0 , "100013", "100014", "book_icon_4", 5) );
                        break;
                    case 5://蓝宝书特殊处理
                        list.Add(new ProductItem("110008", "all", 100008, 500, 0 , "100015", "100016", "book_icon_5", 6) );
                        break;
                    case 7://紫宝书特殊处理
                        list.Add(new ProductItem("110010", "all", 100010, 500, 0 , "100019", "100020", "book_icon_7", 7) );
                        break;
                    default:
                        break;
                }
            }
            return list;
        }
        return null;
    }
	public void BindClickedCallback(EventDelegate.Callback callback)
	{
		UIEventTrigger trigger = gameObject.GetComponent<UIEventTrigger>();
		// Clearing before adding leaves exactly one click callback, even when an entry is bound
		// more than once.
		trigger.onClick.Clear();
		trigger.onClick.Add(new EventDelegate(callback));
	}

    /// <summary>
    /// SetProductItem must be called first, since mProductItem is read here. For a book, the second
    /// SetActive overrides the first: an internal id of 100005 maps to book 2 and is shown only
    /// while book 2 is locked.
    /// </summary>
    public virtual void CheckVisibility()
    {
        SetActive(mProductItem.internal_id == 0 ? false : true);

        if (ShopSystem.Instance.IsBook(mProductItem.internal_id))
        {
            bool bunlocked = BookShelf.Instance.IsBookUnlocked(ShopSystem.Instance.GetBookIdByInternalId(mProductItem.internal_id));
            SetActive(!bunlocked);
        }
    }
}
