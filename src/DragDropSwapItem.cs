/*
 * Drag item that swaps places with another DragDropSwapItem it is dropped on. Otherwise it snaps
 * back to its home position.
 */
using UnityEngine;

public class DragDropSwapItem : UIDragDropItem
{
	public Vector3 originPosition { get; set; }
	
	void Awake()
	{
		// The home position is captured once here and afterwards changes only through swaps.
		originPosition = transform.localPosition;
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		
		if(surface != null && surface.GetComponent<DragDropSwapItem>() != null)
		{
			Debug.Log("attach " + surface.name);
			transform.localPosition = surface.GetComponent<DragDropSwapItem>().originPosition;
			surface.GetComponent<DragDropSwapItem>().transform.localPosition = originPosition;
			// Both home positions are updated after the move, so a later failed drop returns each
			// item to its new slot.
			originPosition = transform.localPosition;
			surface.GetComponent<DragDropSwapItem>().originPosition = surface.GetComponent<DragDropSwapItem>().transform.localPosition;
		}
		else
		{
			transform.localPosition = originPosition;
		}
	}
}
