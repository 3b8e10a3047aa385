/*
 * Window base component; SetVisible toggles active state, subclasses may override.
 */
using UnityEngine;

public class UIWindow : MonoBehaviour
{
	void Start () {
	}
	
	void Update () {
	}
	
	public virtual void SetVisible(bool visible_)
	{
		gameObject.SetActive(visible_);
	}
}
