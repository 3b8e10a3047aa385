/*
 * Loads RankProgressItem prefabs into a UIGrid and orders them by rank number with a custom
 * comparison. AddRankItem only appends, and SortRankItem must be called afterwards for the order
 * to apply. Releasing F1 adds four sample ranks and sorts them. ClearRankItem removes the grid's
 * children through UISystem.
 */
using UnityEngine;

public class RankProgressBar : MonoBehaviour
{
    public GameObject itemGrid;

    private void Start()
    {
        
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.F1))
        {
            // Each release appends another four items; existing ones are not cleared first.
            AddRankItem(1, "C", false, false);
            AddRankItem(2, "C+", false, false);
            AddRankItem(3, "B", true, false);
            AddRankItem(4, "B+", true, true);

            SortRankItem();
        }
    }

    public void AddRankItem(int rank, string spritename, bool enablemask, bool bmax)
    {
        GameObject go = UISystem.Instance.LoadUIPrefab("rank", itemGrid, "UIPrefabs/RankProgressItem");
        RankProgressItem item = go.GetComponent<RankProgressItem>();

        item.SetRank(rank, spritename, enablemask, bmax);
    }

    public void SortRankItem()
    {
        UIGrid grid = itemGrid.GetComponent<UIGrid>();
        // The custom sort uses RankItemCompareFunc, and repositionNow makes the grid apply it.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = RankItemCompareFunc;
        grid.repositionNow = true;
    }

    public int RankItemCompareFunc(Transform a, Transform b)
    {
        RankProgressItem ra = a.gameObject.GetComponent<RankProgressItem>();
        RankProgressItem rb = b.gameObject.GetComponent<RankProgressItem>();

        // Ascending by rank, e.g. 2 - 4 = -2 places rank 2 first. Each child must carry a
        // RankProgressItem.
        return ra.Rank - rb.Rank;
    }

    public void ClearRankItem()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }
}
