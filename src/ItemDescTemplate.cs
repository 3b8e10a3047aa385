/*
 * Fills one reward entry: a count or description label plus an icon on the attached CardItemUI.
 * Coin-like types get a named sprite, characters get a card built from a TeamCharacter, and shop
 * products take their icon from the shop atlas.
 */
using UnityEngine;

public class ItemDescTemplate : MonoBehaviour
{
	public CardItemUI cardScript;
	public UILabel descString;
	public ParticleSystem particle;

	
	public void SetVisible(bool visible_)
	{
		gameObject.SetActive(visible_);
	}

	public void SetCoinOrDiamondItem(EItemType itemtype, int count)
	{
		string text = string.Format("X {0}", count);
		descString.text = text;
		
		// All six DiamondIcon types share the gift sprite. Any other type leaves the icon as it
		// was and only updates the label.
		if (itemtype == EItemType.Coin) {
			cardScript.SetSpecialIcon("Coin1");
		} else if (itemtype == EItemType.Diamond) {
			cardScript.SetSpecialIcon("diamond");
		} else if (itemtype == EItemType.DiamondIcon1) {
			cardScript.SetSpecialIcon("gift");
		} else if (itemtype == EItemType.DiamondIcon2) {
			cardScript.SetSpecialIcon("gift");
		} else if (itemtype == EItemType.DiamondIcon3) {
			cardScript.SetSpecialIcon("gift");
		} else if (itemtype == EItemType.DiamondIcon4) {
			cardScript.SetSpecialIcon("gift");
		} else if (itemtype == EItemType.DiamondIcon5) {
			cardScript.SetSpecialIcon("gift");
		} else if (itemtype == EItemType.DiamondIcon6) {
			cardScript.SetSpecialIcon("gift");
		} else if (itemtype == EItemType.GuildCoin) {
			cardScript.SetSpecialIcon("icon_guildcoin");
		}
	}
	
	public void SetCardItem(Character card, int count)
	{
		// A card named Knight with count 3 shows "Knight X 3".
		string text = string.Format("{0} X {1}", card.Name, count);
		descString.text = text;
		cardScript.SetCard(new TeamCharacter(card));
	}
	
	public void SetProductItem(ProductItem product, int count)
	{
		string text = string.Format("X {0}", count);
		descString.text = text;
		
		UIAtlas atlas = UISystem.Instance.LoadUIAtlas("Atlases/shop");
		cardScript.SetSpecialIcon(product.icon, atlas);
	}
	
	public void SetProductItem(ProductItem product, string sdesc)
	{
		descString.text = sdesc;
		
		// Works like the count overload, except the caller supplies the label text.
		UIAtlas atlas = UISystem.Instance.LoadUIAtlas("Atlases/shop");
		cardScript.SetSpecialIcon(product.icon, atlas);
	}
	
	public void SetScale(float x,  float y)
	{
		Vector3 v = transform.localScale;
		// The Z scale is always set to 1, whatever it was before.
		transform.localScale = new Vector3(x, y, 1f);
	}
}
