/*
 * Keeps the reward definitions in one lazily created shared instance. The text is parsed as XML,
 * and each child of the root's rewards element becomes a RewardData keyed by its id, with that
 * child's own elements turned into item id and count records. LoadRewardTable or LoadFromText must
 * run before GetRewardById finds anything, and each load replaces the whole table.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using UnityEngine;
public class RewardConfigTable
{
	private static RewardConfigTable mInstance = null;
	private Dictionary<int, RewardData> rewardTable = new Dictionary<int, RewardData>();
	public static RewardConfigTable Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new RewardConfigTable();
			}
			return mInstance;
		}
	}
	public void LoadRewardTable()
	{
		Debug.Log("LoadRewardTable");
        string text = Utils.LoadEncryptTable("reward_table");	
		LoadFromText(text);
	}

	public void LoadFromText(string text)
    {
        XDocument doc = new XDocument();
        using (StringReader sr = new StringReader(text))
        {
            doc = XDocument.Load(sr);
        }

		// The table is cleared only once the XML has parsed. A row that then throws, because of a
		// missing attribute, a non-numeric value or a repeated id, leaves the rows read before it
		// in the table.
		rewardTable.Clear();
		
        XElement root = doc.Root;
        XElement rewards  = root.Element("rewards");
		foreach(var node in rewards.Elements())
		{
            RewardData reward = new RewardData();
            reward.Id = int.Parse(node.Attribute("id").Value);
			reward.RewardType =(RewardType)int.Parse(node.Attribute("type").Value);

            foreach (var subnode in node.Elements())
            {
                ItemCountRecord itemcountrecord = new ItemCountRecord();
				itemcountrecord.ItemId = int.Parse(subnode.Attribute("id").Value);
				itemcountrecord.Count = int.Parse(subnode.Attribute("count").Value);
				reward.items.Add(itemcountrecord);
            }

			rewardTable.Add (reward.Id,reward);
		}

        doc = null;
	}
	
	public RewardData GetRewardById(int id)
	{
		RewardData data = null;
		rewardTable.TryGetValue(id,out data);
		return data;
	}
}
