using UnityEngine;

public class GuildbaseUI : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}


	/// <summary>
	/// Subclasses may override to refresh content; the base only toggles the GameObject.
	/// </summary>
	public virtual void SetVisible(bool visible_)
	{
		gameObject.SetActive(visible_);
	}
}
