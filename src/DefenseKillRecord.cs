using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists guild boss kills from GameManager.BossKillRankList, one row per entry stacked downward.
/// </summary>
public class DefenseKillRecord : GuildbaseUI {

    public GameObject bossKillItem;
	public GameObject bossKillItemGrid;

	public DefenseKillRecord() {
	}

	public void InitWindow(){
		StartCoroutine(GameManager.GetInstance().GetLoad(1, GetGuildBossKillAfter));
	}

	private void GetGuildBossKillAfter(){
		CreateItemList();

	}

	public void CreateItemList() {
		DestroyWordItems();
		List<BossKillRankNetMsg> item = GameManager.GetInstance().BossKillRankList;
		if (item != null && item.Count > 0) {
			for (int index = 0; index < item.Count; index++) {
				GameObject go = NGUITools.AddChild(bossKillItem, bossKillItemGrid);
				if(go != null){
					// Rows are placed by hand 50 units apart rather than by a grid; the third row
					// sits at y = -100.
					float y = index * 50;
					go.transform.localPosition = new Vector3(0, -y, 0);
					go.name = "BossKillRank";
					GuildBossKillItemUI bosskillItem = go.GetComponent<GuildBossKillItemUI>();
					bosskillItem.SetBossKillItem(item[index]);
				}
			}
		}
			
	}

	/// <summary>
	/// Clears the rows, which CreateItemList adds under bossKillItem (AddChild's first argument is the parent).
	/// Walks backwards so indices stay valid while children are removed.
	/// </summary>
	void DestroyWordItems() {
		int counts = bossKillItem.transform.childCount;
		for (int index = counts; index > 0; index--) {
			UISystem.Instance.DestroyUIPrefab(bossKillItem.transform.GetChild(index - 1).gameObject);
		}
	}


}
