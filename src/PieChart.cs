/*
 * Pie chart made of radial-fill sprites. SetPercent gives each slice a fill equal to its own value
 * plus the fill of the slice before it, and sizes it to a square twice Radio wide.
 */
using UnityEngine;

public class PieChart : MonoBehaviour {

	public UISprite[] unitSprites;
	public int Radio = 100;
	
	// Use this for initialization
	void Awake ()
	{
		SetRadio(Radio);
	}
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetVisible(bool visible_)
	{
		gameObject.SetActive(visible_);
	}
	
	private void SetRadio(int radio)
	{
		Radio = radio;
	}
	
	public void SetPercent(int index, float value_)
	{
		UISprite[] sprites = GetUnitSprites();
		if(index >= sprites.Length || index < 0)	return;
		sprites[index].fillAmount = 0;
		
		float begin_value = 0.0f;
		for(int i = 0; i < index; i++)
		{
			// The loop overwrites begin_value on each pass, so it ends as the fill of sprite
			// index-1, or 0 for index 0. For example, with slice 0 at 0.3, a value of 0.2 for
			// slice 1 gives a fill of 0.5.
			begin_value = sprites[i].fillAmount;
		}
		sprites[index].invert = true;
		sprites[index].fillAmount = value_ + begin_value;
		sprites[index].width = Radio * 2;
		// A Radio of 100 gives a 200 by 200 sprite.
		sprites[index].height = Radio * 2;
	}
	private UISprite[] GetUnitSprites()
	{
		return unitSprites;
	}
	
	public void Reset()
	{
		UISprite[] sprites = this.gameObject.GetComponentsInChildren<UISprite>(true);
		for(int i = 0; i < sprites.Length; i++)
		{
			SetPercent(i, 0);
		}
	}
}
