/*
 * Lists the hard-review words. Each refresh destroys the grid's current children. Then, for each
 * scheduler hard-review entry that maps to a known Word, it loads a WordItem prefab into the grid,
 * hooks it to the enclosing scroll view, and has the grid sort by name and reposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordHardReviewUI : WordDiagramUI
{
    public UIGrid wordGrid;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        CreateItems();
    }

    GameObject CreateItem(Word word)
    {
        GameObject item = UISystem.Instance.LoadUIPrefab(string.Empty, wordGrid.gameObject, "UIPrefabs/WordItem");

        WordTableItemUI scriptItem = item.GetComponent<WordTableItemUI>();
        scriptItem.SetWord(word);
        return item;
    }
    public void CreateItems()
    {
        Reset();
        List<WordProgress> progresslist = WordScheduler.GetInstance().GetHardReviewList();
        CreateItemsYield(progresslist);
    }
    void CreateItemsYield(List<WordProgress> progresslist)
    {

        for (int i = 0; i < progresslist.Count; i++)
        {
            Word word = BookShelf.Instance.GetWord(progresslist[i].WordId);
            if (word != null)
            {
                GameObject item = CreateItem(word);
                // Named by list position, which is what the grid's alphabetic sort orders on; as
                // strings, 10 sorts before 2.
                item.name = i.ToString();
                UIDragScrollView dselectScriptItem = item.GetComponent<UIDragScrollView>();
                dselectScriptItem.scrollView = NGUITools.FindInParents<UIScrollView>(item);
                UnityEngine.Debug.Log(progresslist[i].EFactor);
            }
            wordGrid.sorting = UIGrid.Sorting.Alphabetic;
            wordGrid.repositionNow = true;
        }

    }

    //删除单词
    void Reset()
    {
        // Counts from the last child down to the first, so index i - 1 stays in range as children
        // go.
        for (int i = wordGrid.transform.childCount; i > 0; i--)
        {
            UISystem.Instance.DestroyUIPrefab(wordGrid.GetChild(i - 1).gameObject);
        }
    }
}
