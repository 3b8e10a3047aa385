/*
 * Expedition ranking window that rebuilds its grid from a BattlePlayerRecordRankList.
 * SetExpeditionRankList first calls MainMenu.ShowSelectScreen and destroys the old rows. It then
 * stores the list, spawns one ExpeditionRankItemTemplate per entry, and hooks a rank comparer into
 * the grid before asking the grid to reposition. The comparer reads each row's record through
 * GetItem.
 */
using UnityEngine;

public class ExpeditionRankWindow : MonoBehaviour {
    public UIGrid rankGrid;

    BattlePlayerRecordRankList mRankList;
	void Start () {

	}

	void Update () {
	
	}
    
    void OnDisable()
    {
    }
    public void OnInfoButtonClicked()
    {
		GameLoadingPopupManager.Instance.ShowTip (LocalizationX.instance.Get("EXPEDITION_INFO_SHOW"), null, null, GameLoadingPopup.ButtonStyle.OK);
    }

    public void SetExpeditionRankList(BattlePlayerRecordRankList rankrecords)
    {
        MainMenu.instance.ShowSelectScreen(21);

        UISystem.Instance.DestroyUIPrefabsInChildren(rankGrid.transform);

        mRankList = rankrecords;

        // Old rows are destroyed before this check, so a null or empty list leaves an empty grid
        // and skips setting the sort hook and repositioning.
        if (rankrecords == null || rankrecords.ranklist.Count == 0)
            return;

        for (int i=0;i<rankrecords.ranklist.Count;i++)
        {
            GameObject itemCopy = UISystem.Instance.LoadUIPrefab("expedition_rank_item", rankGrid.gameObject, "UIPrefabs/ExpeditionRankItemTemplate");

            ExpeditionRankItemTemplate rankItem = itemCopy.GetComponent<ExpeditionRankItemTemplate>();
            rankItem.SetItem(rankrecords.ranklist[i]);
        }

        rankGrid.onCustomSort = ExpeditionRankCompareFunc;
        rankGrid.repositionNow = true;
    }

    int ExpeditionRankCompareFunc(Transform l, Transform r)
    {
        ExpeditionRankItemTemplate lItem = l.gameObject.GetComponent<ExpeditionRankItemTemplate>();
        ExpeditionRankItemTemplate rItem = r.gameObject.GetComponent<ExpeditionRankItemTemplate>();

        // The sort is ascending by rank: comparing rank 3 with rank 5 gives -2, so rank 3 comes
        // first.
        return lItem.GetItem().rank - rItem.GetItem().rank;
    }

    public void CreateExepeditionRewardList()
    {
    }

    public void OnRewardButtonClicked()
    {
    }
}
