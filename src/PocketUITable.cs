using UnityEngine;
using System.Collections.Generic;

public class PocketUITable : UITable {

	/// <summary>
	/// The comparer orders the items by their sibling index, so the resulting order follows the
	/// hierarchy.
	/// </summary>
	protected override void Sort (List<Transform> list)
	{
		list.Sort(OnCustomSort);
	}
	
	static int OnCustomSort (Transform a, Transform b)
	{
		return a.GetSiblingIndex().CompareTo(b.GetSiblingIndex());
	}

	[ContextMenu("Execute")]
	public override void Reposition ()
	{
		base.Reposition();
	}

	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	
	protected override void Init()
	{
		base.Init();
	}
	
	protected override void LateUpdate ()
	{
		base.LateUpdate();
	}
}
