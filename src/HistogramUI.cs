/*
 * Builds a histogram by loading HistogramBlocker prefabs into a UIGrid, one per index, each using
 * this component's bar height and width. Grid order comes from BlockerCompareFunc, which sorts by
 * blocker index; it is installed at Awake and again by ResortHistogram. Reset destroys all blocks.
 * Pressing F1 fills the grid with 30 test columns.
 */
using UnityEngine;

public class HistogramUI : MonoBehaviour {
	
	public UIGrid blockGird;
	public int AxisUnitCount = 10;		// count of Axis unit
	public int UnitWidth = 10;
	public int BaseHeight = 400;
	public Color FadeColor = new Color(0.08f, 0.08f, 0.08f);
	
	// Use this for initialization
	void Awake()
	{
		SetUnitWidth(UnitWidth);
		blockGird.sorting = UIGrid.Sorting.Custom;
		blockGird.onCustomSort = BlockerCompareFunc;
	}
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.F1))
		{
			Vector2[] percents = new Vector2[30];
			for(int i = 0; i < 30; i++)
			{
				// Each test column gets two values that rise with i; for example, i = 10 gives 0.4
				// and 0.3.
				HistogramBlocker blocker = CreateBlock(i, i*0.02f + 0.2f, i*0.01f + 0.2f);
			}
			
			ResortHistogram();
		}

	}
	
	int BlockerCompareFunc(Transform l, Transform r)
	{
		HistogramBlocker leftblk = l.gameObject.GetComponent<HistogramBlocker>();
		HistogramBlocker rightblk = r.gameObject.GetComponent<HistogramBlocker>();
		// Returns right minus left, so higher indices come first. For left 5 and right 3 it gives
		// -5 + 3 = -2, which places 5 before 3.
		return -leftblk.GetIndex() + rightblk.GetIndex();
	}
	
	public void SetBaseHeight(int baseheight)
	{
		BaseHeight = baseheight;
	}
	
	public void SetUnitWidth(int width)
	{
		UnitWidth = width;
		// The grid's cell width equals the bar width, so column spacing matches bar width.
		blockGird.cellWidth = width;
	}
	
	public void SetAxisUnitCount(int count)
	{
		AxisUnitCount = count;
	}
	
	public HistogramBlocker CreateBlock(int index, params float[] values)
	{
		GameObject block = UISystem.Instance.LoadUIPrefab("Blocker" + index.ToString(), blockGird.gameObject, "UIPrefabs/Diagram/HistogramBlocker");
		HistogramBlocker histBlocker = block.GetComponent<HistogramBlocker>();
		histBlocker.SetBaseHeight(BaseHeight);
		histBlocker.SetWidth(UnitWidth);
		histBlocker.SetIndex(index);
		histBlocker.SetPercent(values);
		// Odd indices get FadeColor multiplied in, which alternates the shading of neighbouring
		// columns.
		if(index % 2 == 1)
		{
			histBlocker.SetFadeColor(FadeColor);
		}
		return histBlocker;
	}
	
	public HistogramBlocker GetLastBlock()
	{
		if(blockGird.transform.childCount == 0)		return null;
		return blockGird.transform.GetChild(blockGird.transform.childCount - 1).gameObject.GetComponent<HistogramBlocker>();
	}
	
	public void ResortHistogram()
	{
		blockGird.sorting = UIGrid.Sorting.Custom;
		blockGird.onCustomSort = BlockerCompareFunc;
		// The grid repositions on its next update, not immediately.
		blockGird.repositionNow = true;
	}
	
	public void Reset()
	{
		// Children are walked from the end so the remaining indices stay valid as each one is
		// destroyed.
		for(int i = blockGird.transform.childCount; i > 0; --i)
		{
			UISystem.Instance.DestroyUIPrefab(blockGird.transform.GetChild(i - 1).gameObject);
		}
	}
}
