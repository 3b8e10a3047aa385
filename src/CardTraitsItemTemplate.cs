/*
 * One list row for a quest. It shows the quest name. When clicked, it shows a tip if the quest is
 * closed; otherwise it opens that quest's scene and closes the enclosing CardTraitsPopup.
 */
using UnityEngine;

public class CardTraitsItemTemplate : MonoBehaviour {
	
	public UILabel descLabel;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	Quest curQuest;
	public void SetQuest(Quest quest)
	{
		curQuest = quest;
		SetDescLabel(curQuest.Name);
	}
	
	public void SetDescLabel(string label)
	{
		descLabel.text = label;
	}
	
	public void OnItemClicked()
	{
		// Clicks before SetQuest has been called do nothing.
		if(curQuest == null)	return;
		
		if(curQuest.Status == Quest.QuestStatus.Close)
		{
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("CARDTRAIT_NOTOPEN"));
			return;
		}
		MainMenu.instance.ToSceneMenu(curQuest.SceneId);
		
		// The row expects to sit under a CardTraitsPopup. The popup is closed after the scene
		// switch has been requested.
		CardTraitsPopup parent = NGUITools.FindInParents<CardTraitsPopup>(this.gameObject);
		parent.QuitClicked();
	}
}
