/*
 * Popup listing where a given card can be obtained. SetCard sets the title from the card's draw
 * type. It then walks every scene's quests, loads one CardTraitsItemTemplate row for each scene
 * that has a quest containing the card, and lays the rows out. QuitClicked, which a row can also
 * call, hides and destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardTraitsPopup : MonoBehaviour {
	
	public GameObject itemGrid;
	public UILabel shoppingTypeLabel;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	Character curCard;
	public void SetCard(Character card)
	{
		curCard = card;
		// These checks run one after another without else, so when several flags are set the last
		// match wins: BigDraw over DiamondDraw over FriendPointDraw. With no flag set, the label
		// keeps its prefab text.
		if(card.FriendPointDraw)
		{
			shoppingTypeLabel.text = "盛情邀请";
		}
		if(card.DiamondDraw)
		{
			shoppingTypeLabel.text = "招募";
		}
		if(card.BigDraw)
		{
			shoppingTypeLabel.text = "重金招募";
		}
		
		List<Scene> scenelist = GameManager.GetInstance().SceneContainer.scenes;
		Dictionary<string, Quest> hasitemname = new Dictionary<string, Quest>();
		for(int i = 0; i < scenelist.Count; i++)
		{
			Scene s = scenelist[i];
			for(int j = 0; j < s.QuestList.Count; j++)
			{
				Quest q = s.QuestList[j];
				if(!q.FoundCard(card.CharacterId))	continue;
				
				if(hasitemname.ContainsKey(q.Name))		{break;}
				
				GameObject traititem = UISystem.Instance.LoadUIPrefab("traititem", itemGrid, "UIPrefabs/CardTraitsItemTemplate");
				CardTraitsItemTemplate template = traititem.GetComponent<CardTraitsItemTemplate>();
				template.SetQuest(q);
				// The loop stops at the first matching quest, so each scene contributes at most
				// one row.
				break;
			}
		}
		
		// The table is laid out once, after all rows are loaded, so the new rows get positioned.
		UITable uitable = itemGrid.GetComponent<UITable>();
		uitable.Reposition();
	}
	
	public void QuitClicked()
	{
		gameObject.SetActive(false);
		UISystem.Instance.DestroyUIPrefab(gameObject);
	}
	
	public void OnShopClicked()
	{
		MainMenu.instance.ShowSelectScreen(3);
		ShopMenu shopMenu = MainMenu.instance.shopScreen.GetComponent<ShopMenu>();
		shopMenu.OnDrawCardTab();
	}
}
