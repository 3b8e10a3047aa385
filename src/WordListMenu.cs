/*
 * Shows the active book's word records as a paged list of item prefabs, twenty per page, with
 * backward, forward and jump controls and a toggle that shows or hides each item's explanation.
 * CreateWordList clears the grid and reads the slice for the current pageCount through
 * GetPageWordList. It then looks up each id through BookShelf, spawns one item per word it finds,
 * updates the "current / max" label and reapplies the explanation setting stored in PlayerPrefs.
 * pageCount resets to 1 on every enable, and the navigation handlers change it before they
 * rebuild.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordListMenu : BaseGUI
{

    public GameObject listReturnButton;
    public GameObject sechduleButton;
    public GameObject wordButton;

    public GameObject wordItem;
    public GameObject wordItemGrid;



    public GameObject voiceButton;

    public GameObject forwardButton;
    public GameObject backwardButton;
    public GameObject jumpButton;
    public UILabel pageShowLabel;
    public UIInput pageInput;

    public AudioSource wordSound;
    public UILabel[] pageLabel;
    public UIScrollBar scrollBar;

    public WordBattleLevelUI wordBattleLevelScript;

    private int pageCount = 1;
    public int PageCount
    {
        get
        {
            return pageCount;
        }
    }

    /// <summary>
    /// Page size that both GetMaxPage and GetPageWordList use to compute slice bounds.
    /// </summary>
    private int PAGE_WORD_COUNT = 20;
    void Start()
    {
        pageInput.value = string.Empty;
    }

    void Update()
    {
        CheckTimeout();
    }

    void OnEnable()
    {
        pageCount = 1;
    }



    void SetPageShow(int curent, int max)
    {
        string ssource = string.Format("{0} / {1}", curent, max);
        this.pageShowLabel.text = ssource;

        pageInput.value = string.Empty;
    }


    public UILabel hideOrShowLabel;


    private Word curWord;
    private int wordCount = 0;
    /// <summary>
    /// The page argument only feeds the label, while the words come from pageCount, so callers set
    /// pageCount first. The show argument is not read, because the explanation state comes from
    /// PlayerPrefs.
    /// </summary>
    public void CreateWordList(int page, bool show)
    {
        Debug.Log("CreateWordList");

        DestroyWordItems();

        var curBook = BookShelf.Instance.ActiveBookProcess;

        #region  Get words
        List<Word> curWords = new List<Word>();
        List<WordProgress> curPageWordRecord = GetPageWordList();
        foreach (var item in curPageWordRecord)
        {
            var word = BookShelf.Instance.GetWord(item.WordId, -1);
            if (word != null)
            {
                curWords.Add(word);
            }

        }
        #endregion

        for (int i = 0; i < curWords.Count; i++)
        {
            var wordItem = NGUITools.AddChild(wordItemGrid, this.wordItem);
            if (wordItem != null)
            {
                Word curWord = curWords[i];
                wordItem.name = curWord.Vocab;
                var script = wordItem.GetComponent<WordTableItemUI>();
                script.SetWord(curWord);
            }
        }

        SetPageShow(page, GetMaxPage());

        // The scroll view is reset and the grid flagged to lay out again so that the newly added
        // children are arranged from the top.
        var scrollview = this.gameObject.GetComponentInChildren<UIScrollView>();
        scrollview.ResetPosition();
        var grid = wordItemGrid.GetComponent<UIGrid>();
        grid.repositionNow = true;


        Debug.Log("test " + this.HasShowExplain());
        // Applied after spawning so that the new items match the saved show or hide choice.
        this.ShowExplain(this.HasShowExplain());
        this.SetExplainButtonText();

    }

    public List<WordProgress> GetPageWordList()
    {
        int n = PAGE_WORD_COUNT;
        var curBook = BookShelf.Instance.ActiveBookProcess;
        // On the last page the slice is cut to the remainder. With 45 records, page 3 takes 45 -
        // 40 = 5 records starting at index 40.
        if (PageCount == GetMaxPage())
        {
            n = curBook.WordRecord.Count - (PageCount - 1) * PAGE_WORD_COUNT;
        }

        var curWordRecords = curBook.WordRecord.GetRange((PageCount - 1) * PAGE_WORD_COUNT, n);
        // Records with WordId 0 are dropped, so a page can show fewer than twenty words.
        return curWordRecords.FindAll(p => p.WordId != 0);
    }

    public int GetMaxPage()
    {
        int curProcessCount = BookShelf.Instance.ActiveBookProcess.WordRecord.Count;
        // Ceiling division: 40 records give 39/20+1 = 2 pages, and 41 give 3. Zero records still
        // give 1, since -1/20 truncates to 0.
        int maxPage = (curProcessCount - 1) / PAGE_WORD_COUNT + 1;
        return maxPage;
    }
    public void OnBackward()
    {
        this.pageCount--;
        // Clamped so that stepping back from page 1 rebuilds page 1.
        this.pageCount = Mathf.Max(1, this.pageCount);
        CreateWordList(this.pageCount, false);
    }

    public void OnForward()
    {
        this.pageCount++;
        int max = GetMaxPage();
        // Clamped so that stepping forward from the last page rebuilds that page.
        this.pageCount = Mathf.Min(max, this.pageCount);
        CreateWordList(this.pageCount, false);
    }

    public void OnJump()
    {

        int page;
        // The number is read from pageLabel[2], not from pageInput. Text that is not a number or
        // is out of range is ignored, and the list is not rebuilt.
        bool validInput = int.TryParse(this.pageLabel[2].text, out page);
        if (validInput && page >= 1 && page <= GetMaxPage())
        {
            pageCount = page;
            CreateWordList(pageCount, true);

            pageInput.value = string.Empty;
        }
    }

    private void DestroyWordItems()
    {
        // Counts down from the last child so the remaining indices stay valid while children are
        // removed.
        for (int i = this.wordItemGrid.transform.childCount; i > 0; i--)
        {

            UISystem.Instance.DestroyUIPrefab(wordItemGrid.transform.GetChild(i - 1).gameObject);

        }
    }

    private bool HasShowExplain()
    {
        // The default of 1 means explanations are shown until the player turns them off.
        return PlayerPrefs.GetInt("WORDLIST_HIDE_OR_SHOW", 1) == 1;
    }

    public void OnShowExplainButtonClicked()
    {
        bool hasShow = this.HasShowExplain();
        if (hasShow)
        {
            PlayerPrefs.SetInt("WORDLIST_HIDE_OR_SHOW", 0);
        }
        else
        {
            PlayerPrefs.SetInt("WORDLIST_HIDE_OR_SHOW", 1);
        }

        // Read back after writing so that the items and the button label follow the stored value.
        this.ShowExplain(this.HasShowExplain());
        this.SetExplainButtonText();
    }

    private void ShowExplain(bool enable_)
    {
        var arr = gameObject.GetComponentsInChildren<WordTableItemUI>();
        foreach (var item in arr)
        {
            item.ShowOrHideExplain(enable_);
        }
    }

    private void SetExplainButtonText()
    {
        if (this.HasShowExplain())
        {
            // The label names the action the button will take: it reads HIDE while explanations
            // are shown.
            hideOrShowLabel.text = LocalizationX.instance.Get("WORDLIST_EXPLAIN_HIDE");
        }
        else
        {
            hideOrShowLabel.text = LocalizationX.instance.Get("WORDLIST_EXPLAIN_SHOW");
        }
    }




}
