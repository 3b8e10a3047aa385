using UnityEngine;
using System.Collections.Generic;

public class PocketUITable : UITable {

	/// <summary>
	/// The comparer always returns -1, so the resulting order depends on List.Sort internals rather
	/// than on the items.
	/// </summary>
	protected override void Sort (List<Transform> list)
	{
		list.Sort(OnCustomSort);
	}
	
	static int OnCustomSort (Transform a, Transform b)
	{
		return -1;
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
