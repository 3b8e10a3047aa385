/*
 * Builds and maintains the grid of BookItemUI entries. ShowBookShelf clears the grid, instantiates
 * one item per BookShelf entry and asks UIGrid to reposition; two frames later it places the
 * selection sprite over the active book. BookItemUI calls back into AttachSelectedFrame and
 * Refresh after a book switch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookShelfUI : MonoBehaviour 
{
    public GameObject bookItemGrid;

    public GameObject bookItemPrefab;

    public UISprite selectedSprite;

    public Vector3 frameBias = new Vector3(0, 6, 0);
    // Use this for initialization
    void Start () 
    {
	}

    void Update () 
    {
	}

    void OnEnable()
    {
        UserDataLogger.LogEvent("E_CLICK_WORD_LIBRARY");
    }

    public GameObject CreateItem(BookInfo bookinfo)
    {
        GameObject bookitem = UISystem.Instance.LoadUIPrefab("BookItem", bookItemGrid, bookItemPrefab);

        var bookitemui = bookitem.GetComponent<BookItemUI>();

        bookitemui.SetBookInfo(bookinfo, false);

        return bookitem;
    }

    public void DestroyItem(GameObject bookitem)
    {
        UISystem.Instance.DestroyUIPrefab(bookitem);
    }

    public void DestroyAllItem()
    {
        int count = bookItemGrid.transform.childCount;
        // Walks the children from the last index down, so each GetChild index stays valid whether
        // a destroyed child leaves the transform at once or at frame end.
        for (int i = count; i > 0; --i)
        {
            var itemobject = bookItemGrid.transform.GetChild(i - 1).gameObject;
            this.DestroyItem(itemobject);
        }
    }

    public void ShowBookShelf()
    {
        DestroyAllItem();
        foreach (var info in BookShelf.Instance.IterateBookInfo())
        {
            var itemobject = CreateItem(info);
        }

        UIGrid grid = bookItemGrid.GetComponent<UIGrid>();
        grid.repositionNow = true;
        //item should be create and positioned at the frist frame
        //grid will reposition at the next frame
        //so attachframe should be at the second frame
        StartCoroutine(YieldAttachFrame());
    }

    public void HideBookShelf()
    {
    }

    public BookItemUI FindItemByBookId(int bookid)
    {
        // Returns the first item whose book id matches, or null when none does.
        foreach (var item in bookItemGrid.GetComponentsInChildren<BookItemUI>())
        {
            var info = item.GetBookInfo();
            if (info.BookId == bookid)
            {
                return item;
            }
        }

        return null;
    }

    public void Refresh()
    {
        foreach (var item in bookItemGrid.GetComponentsInChildren<BookItemUI>())
        {
            item.SetBookInfo(item.GetBookInfo(), false);
        }
    }

    public void AttachSelectedFrame(GameObject bookItemObject)
    {
        // Copies the item's world position, then shifts by frameBias in local space; for example,
        // the default (0,6,0) lifts the frame 6 local units above the item.
        this.selectedSprite.transform.position = bookItemObject.transform.position;
        this.selectedSprite.transform.localPosition += frameBias;
    }

    IEnumerator YieldAttachFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        FirstAttachFrame();
    }

    public void FirstAttachFrame()
    {
        //set frame pos
        foreach (var bookitem in this.GetComponentsInChildren<BookItemUI>())
        {
            // Searches all children of this shelf, not only the grid. If several items match, the
            // last one holds the frame; if none matches, the frame stays where it was.
            if (bookitem.GetBookInfo().BookId == BookShelf.Instance.LoadActiveBookId())
            {
                this.AttachSelectedFrame(bookitem.gameObject);
            }
        }
    }
}
