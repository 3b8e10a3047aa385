/*
 * Requests the guild boss kill ranking through GameManager.GetLoad. When the request completes, it
 * rebuilds the row list from BossKillRankList.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJson2;//simple json
using LitJson;//LitJson


using Global;


public class AttackKillRecord : GuildbaseUI
{
	public GameObject bossKillItem;

	public GameObject bossKillItemGrid;

	public void InitWindow(){
		StartCoroutine(GameManager.GetInstance().GetLoad(2, new Utils.GeneralDelegate(GetGuildBossKillAfter)));
	}


	private void GetGuildBossKillAfter(){
		CreateItemList ();
	}

	public void CreateItemList(){
		DestroyWordItems();

		List<BossKillRankNetMsg> killList = GameManager.GetInstance().BossKillRankList;



		if (killList != null && killList.Count > 0) {
			for (int i = 0; i < killList.Count; i++) {
				// NGUITools.AddChild takes the parent first. Each row is therefore a copy of
				// bossKillItemGrid placed under bossKillItem, which is the object DestroyWordItems
				// empties.
				GameObject killItem = NGUITools.AddChild (bossKillItem, bossKillItemGrid);
				if (killItem != null) {
					// Rows are stacked 50 units apart downward, so row 3 sits at y = -150.
					float itemYPosition = i * 50;

					killItem.transform.localPosition = new Vector3(0, -itemYPosition, 0);
					killItem.name = "BossKillRank";
					GuildBossKillItemUI killItemUI =  killItem.GetComponent<GuildBossKillItemUI>();
					killItemUI.SetBossKillItem (killList[i]);
				}
			}
		}

	}

	void DestroyWordItems()
	{
		// Children are removed from the last one to the first, so each GetChild index still exists
		// as rows go away.
		for (int wordCount = bossKillItem.transform.childCount; wordCount > 0; wordCount--) {
			UISystem.Instance.DestroyUIPrefab (bossKillItem.transform.GetChild (wordCount - 1).gameObject);
		}
	}
}
