/*
 * Checkbox row that holds an index and a text label set by the caller. It reports its checked
 * state from a UIToggle on itself or its children.
 */
using UnityEngine;

public class CheckItemUI : MonoBehaviour {
	
	public UILabel mTextLabel;
	
	/// <summary>
	/// Stays -1 until SetIndex is called.
	/// </summary>
	private int mIndex = -1;
	
	public bool isChecked
	{
		get
		{
			// The toggle is looked up on every read; the result is false when none is found.
			UIToggle toggle = gameObject.GetComponentInChildren<UIToggle>();
			if(toggle != null)
				return toggle.isChecked;
			return false;
		}

	}

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{	
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	public int GetIndex()
	{
		return mIndex;
	}
	public void SetIndex(int index)
	{
		mIndex = index;
	}
	public void SetText(string stext)
	{
		mTextLabel.text = stext;
	}
	
	public string GetText()
	{
		return mTextLabel.text;
	}
	
	public void OnActivate()
	{			
	}
}
