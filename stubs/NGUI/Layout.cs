// Stand-in for NGUI's UIGrid, UITable, UIScrollView, UIDragScrollView and UIDragDropItem: Reposition orders and places the children.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public BetterList<Transform>.CompareFunc onCustomSort;

    bool mReposition = false;
    bool mStarted = false;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    // The children to place, in their placing order.
    public BetterList<Transform> GetChildList()
    {
        BetterList<Transform> list = new BetterList<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
        else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
        else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
        else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    public Transform GetChild(int index)
    {
        BetterList<Transform> list = GetChildList();
        return index < list.size ? list[index] : null;
    }

    void Start()
    {
        mStarted = true;
        Reposition();
        enabled = false;
    }

    void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    // Before Start the work waits for Start, as NGUI does.
    public virtual void Reposition()
    {
        if (!mStarted)
        {
            mReposition = true;
            return;
        }
        mReposition = false;
        BetterList<Transform> list = GetChildList();
        int x = 0, y = 0;
        for (int i = 0; i < list.size; ++i)
        {
            Transform t = list[i];
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            ++x;
            if (maxPerLine > 0 && x >= maxPerLine)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;

    protected bool mInitDone = false;
    protected bool mReposition = false;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        if (sorting == Sorting.Alphabetic) Stable(list, UIGrid.SortByName);
        else if (sorting == Sorting.Horizontal) Stable(list, UIGrid.SortHorizontal);
        else if (sorting == Sorting.Vertical) Stable(list, UIGrid.SortVertical);
        else if (sorting == Sorting.Custom) Sort(list);
        return list;
    }

    static void Stable(List<Transform> list, BetterList<Transform>.CompareFunc cmp)
    {
        BetterList<Transform> b = new BetterList<Transform>();
        foreach (Transform t in list) b.Add(t);
        b.Sort(cmp);
        for (int i = 0; i < b.size; ++i) list[i] = b[i];
    }

    protected virtual void Sort(List<Transform> list)
    {
        Stable(list, UIGrid.SortByName);
    }

    protected virtual void Start()
    {
        Init();
        Reposition();
        enabled = false;
    }

    protected virtual void Init()
    {
        mInitDone = true;
    }

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    // Cells in rows of `columns` (0: one row); each column as wide and each row as tall as its largest child.
    public virtual void Reposition()
    {
        if (!mInitDone && NGUITools.GetActive(this))
        {
            mReposition = true;
            return;
        }
        if (!mInitDone) Init();
        mReposition = false;

        List<Transform> list = GetChildList();
        int n = list.Count;
        if (n == 0) return;
        int cols = columns > 0 ? columns : n;
        int rows = (n + cols - 1) / cols;
        Bounds[] b = new Bounds[n];
        float[] colW = new float[cols];
        float[] rowH = new float[rows];
        for (int i = 0; i < n; ++i)
        {
            b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
            colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < n; ++c)
            {
                int i = r * cols + c;
                Vector3 p = list[i].localPosition;
                p.x = x + padding.x - b[i].min.x;
                p.y = direction == Direction.Down ? -(y + padding.y) - b[i].max.y : y + padding.y - b[i].min.y;
                list[i].localPosition = p;
                x += colW[c] + padding.x * 2f;
            }
            y += rowH[r] + padding.y * 2f;
        }
    }
}

/// <summary>
/// ResetPosition has an empty body in this stub, while NGUI's moves the scroll view's content back
/// to its starting position.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    // Back to the start of the content. Nothing scrolls the content in the stand-in, so it is there already.
    public void ResetPosition()
    {
    }
}

/// <summary>
/// This stub only holds the scroll view reference; NGUI's UIDragScrollView also passes presses,
/// drags and scroll-wheel movement on to that scroll view, which nothing does here.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIDragDropItem : MonoBehaviour
{
    // Called when a dragged item is let go over `surface`; the grid or table it sits in lays out again.
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        // Here a drop only makes the nearest grid and table above the item lay out again; NGUI's
        // UIDragDropItem also moves the item under the container of the surface it was dropped on.
        UIGrid grid = NGUITools.FindInParents<UIGrid>(transform.parent);
        if (grid != null) grid.repositionNow = true;
        UITable table = NGUITools.FindInParents<UITable>(transform.parent);
        if (table != null) table.repositionNow = true;
    }

    // The end of a drag lets the item go over the object under the pointer.
    void OnDragEnd() { OnDragDropRelease(UICamera.hoveredObject); }
}
