/*
 * List item for a time-card product. SetItem stores the product, shows its real_value as the price
 * and fills the card slots. A click passes the stored product to OnPurChaseDiamond on the
 * ShopSystemUI above this object.
 */
using UnityEngine;

public class TimeCardClickableItemUI : MonoBehaviour {

	private ProductItem curItem;

	public UILabel priceLabel;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public ProductItem GetItem()
	{
		return curItem;
	}
	
	public void SetItem(ProductItem item_, Character[] cards)
	{
		curItem = item_;
		priceLabel.text = curItem.real_value.ToString();

		SetCard(cards);
	}
	
	
	public void SetCard (Character[] cards)
	{
		CardItemUI[] cardSlots = this.GetComponentsInChildren<CardItemUI> (true);
		// Slot i shows cards[i] when that entry exists and is not null, otherwise it is hidden;
		// for example, three slots and two cards show two and hide the third.
		for (int i = 0; i < cardSlots.Length; ++i)
		{
			if (cards != null && i < cards.Length && cards[i] != null)
				cardSlots [i].SetCard (new TeamCharacter(cards [i]));
			else 
			{
				cardSlots[i].SetVisible(false);
			}
		}
	}
	
	public void OnItemClicked ()
	{
		UnityEngine.Debug.Log("TimeCardClickableItemUI.OnItemClicked");
		ShopSystemUI shopSystemUIScript = NGUITools.FindInParents<ShopSystemUI> (gameObject);
		shopSystemUIScript.OnPurChaseDiamond(curItem);
	}
}
