/*
 * Pop-up that lists every book in the catalogue as an item, with unlocked books first and then by
 * id. Pressing F6 builds the items. The close callback hides and destroys the pop-up and then
 * advances the tutorial in the scene's BattleLogic.
 */
using UnityEngine;

public class SelectBookPopup : MonoBehaviour
{

    public GameObject itemGrid;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.F6))
        {
            CreateItems();
        }
    }

	public BookItemUI CreateItem(BookInfo bookinfo)
    {
        GameObject itemobject = UISystem.Instance.LoadUIPrefab("BookItem", itemGrid, "UIPrefabs/BookItemTemplate");

        var itemui = itemobject.GetComponent<BookItemUI>();
		// Passes the item's OnTutorialSelectingClicked handler together with OnClose to
		// BindEventCallback.
		itemui.BindEventCallback(itemui.OnTutorialSelectingClicked, OnClose);
        itemui.SetBookInfo(bookinfo, true);

        return itemui;
    }

    public void CreateItems()
    {
        var bookList = BookShelf.Instance.GetBookList();
        //Setup bookitem
        foreach (var perbook in bookList)
        {
            CreateItem(perbook.Value);
        }

        UIGrid grid = itemGrid.GetComponent<UIGrid>();

        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = (BookOrderCompare);
        grid.repositionNow = true;
    }

    /// <summary>
    /// Example: unlocked 5 against locked 2 gives -1, so 5 comes first; books with the same unlock
    /// state compare by id, so 2 comes before 5.
    /// </summary>
    public int BookOrderCompare(Transform l, Transform r)
    {

        var leftBook = l.gameObject.GetComponent<BookItemUI>();
        var rightBook = r.gameObject.GetComponent<BookItemUI>();
        int ret = 0;
        int leftId = leftBook.GetBookInfo().BookId;
        int rightId = rightBook.GetBookInfo().BookId;

        //limit by unlock
        if (BookShelf.Instance.IsBookUnlocked(leftId) && !BookShelf.Instance.IsBookUnlocked(rightId))
        {
            ret = -1;
        }
        else if (!BookShelf.Instance.IsBookUnlocked(leftId) && BookShelf.Instance.IsBookUnlocked(rightId))
        {
            ret = 1;
        }
        else
        {
            ret = leftId - rightId;
        }
        return ret;
    }

	/// <summary>
	/// Needs a BattleLogic in the scene.
	/// </summary>
	private void OnClose()
	{
		this.gameObject.SetActive(false);
		UISystem.Instance.DestroyUIPrefab(this.gameObject);

        //trigger tutorial
		BattleLogic blogic = FindObjectOfType<BattleLogic> ();
		blogic.OnNextTutorial ();
	}
}
