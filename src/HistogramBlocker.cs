/*
 * One histogram column built from the unitSprites array. Each value sets one sprite's height as a
 * fraction of BaseHeight, at a fixed Width. HistogramUI sets the height, width and index before
 * calling SetPercent.
 */
using UnityEngine;

public class HistogramBlocker : MonoBehaviour {
	
	public GameObject unitRoot;
	public UISprite[] unitSprites;
	public UILabel descLabel;
	
	private int Width = 10;
	private int BaseHeight = 400;
	private int BlockerIndex = 0;
	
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
	
	public void SetBaseHeight(int basehight)
	{
		BaseHeight = basehight;
	}
	
	public void SetWidth(int basewidth)
	{
		Width = basewidth;
	}
	
	public void SetIndex(int index)
	{
		BlockerIndex = index;
		// The object name follows the index, matching the name HistogramUI gives at load.
		gameObject.name = "Blocker" + BlockerIndex.ToString();
	}
	
	public int GetIndex()
	{
		return BlockerIndex;
	}
	
	public void SetPercent(int index, float value_)
	{
		UISprite[] sprites = GetUnitSprites();
		if(index >= sprites.Length || index < 0)	return;
		int baseheight = 0;
		// Height is truncated to int: 0.25 with a BaseHeight of 400 gives 100. Out-of-range
		// indices are dropped by the check above.
		sprites[index].height = baseheight + (int)(value_ * BaseHeight);
		sprites[index].width = Width;
	}
	
	/// <summary>
	/// Values map to sprites by position; values beyond the array length are ignored.
	/// </summary>
	public void SetPercent(params float[] values)
	{
		for(int i = 0; i < values.Length; i++)
		{
			SetPercent(i, values[i]);
		}
	}
	
	public void SetFadeColor(Color color)
	{
		UISprite[] sprites = GetUnitSprites();
		foreach(UISprite sprite in sprites)
		{
			// The color is multiplied rather than replaced, so each call darkens the sprites
			// again.
			sprite.color *= color;
		}
	}
	
	public UISprite[] GetUnitSprites()
	{
		return unitSprites;
	}
	
	public void SetDesc(string stext)
	{
		descLabel.gameObject.SetActive(true);
		descLabel.text = stext;
	}
	
	public Vector3 GetBottomWorldPosition()
	{
		return this.transform.position;
	}
}
