/*
 * Describes one reward: an id, a reward type, a list of item and count records, and a receive
 * string that the Try methods parse into card ids. The two-argument constructor builds the same
 * shape from a TaskReward value and a number.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class RewardData
{
	public int Id{get;set;}
	private RewardType rewardtype;

	private string receiveData = string.Empty;
	public List<ItemCountRecord> items = new List<ItemCountRecord>();
	public RewardData()
	{
	}

	/// <summary>
	/// For Gold, Diamond and GuildCoin, iparam is the amount of their fixed item id. For Card,
	/// iparam is the item id with count 1, so (Card, 42) yields the single record (42, 1). Any
	/// other TaskReward leaves Id at 0, the type at its default and items empty.
	/// </summary>
	public RewardData(TaskReward oldrewardtype,int iparam)
	{
		if(oldrewardtype == TaskReward.Gold)
		{
			Id = 1000000;
			rewardtype = RewardType.Gold;
			ItemCountRecord item = new ItemCountRecord(Constants.ITEMID_GOLD,iparam);
			this.items.Add(item);
		
		}
		else if(oldrewardtype == TaskReward.Diamond)
		{
			Id = 1100000;
			rewardtype = RewardType.Diamond;
			ItemCountRecord item = new ItemCountRecord(Constants.ITEMID_DIAMOND,iparam);
			this.items.Add(item);
		}
		else if(oldrewardtype == TaskReward.Card)
		{
			Id = 3000001;
			rewardtype = RewardType.Card;
			ItemCountRecord item = new ItemCountRecord(iparam,1);
			this.items.Add(item);
		}
		else if(oldrewardtype == TaskReward.GuildCoin)
		{
			Id = 1200000;
			rewardtype = RewardType.GuildCoin;
			ItemCountRecord item = new ItemCountRecord(Constants.ITEMID_GUILDCOIN,iparam);
			this.items.Add(item);
		}
	}

	public RewardType RewardType
	{
		set
		{
			rewardtype = value;
		}
		get
		{
            return rewardtype;
		}
	}



	public string RecieveDta
	{
		get{
			return receiveData;
		}
		set{receiveData = value;}
	}

	public int GetCountByItemId(int itemid)
	{
		// Sums every record with a matching id, so the records (gold, 100) and (gold, 50) give
		// 150; with no match the result is 0.
		int count = 0;
		for(int i = 0 ;i < items.Count ;i++)
		{
			ItemCountRecord item = items[i];
			if(item.ItemId == itemid)
			{
				count+=item.Count;
			}
		}
		return count;
	}

	public bool IsCard()
	{
		return rewardtype == RewardType.Card || rewardtype == RewardType.RandomCard;
	}

	public bool TryGetRandomCard(out int uid,out int cardid)
	{
		uid = 0;
		cardid = 0;
		// "12-345" gives uid 12, cardid 345 and true. "12" returns false after uid has already
		// been set to 12. An empty string fails the first parse and leaves both values at 0.
		string[] list = receiveData.Split(new char[]{'-'});
		if(!int.TryParse(list[0],out uid))
		{
			return false;
		}
		if(list.Length < 2)
		{
			return false;
		}
		if(!int.TryParse(list[1],out cardid))
		{
			return false;
		}
		return true;
	}

	public bool TryGetCard(out int uid)
	{
		uid = 0;
		if(!int.TryParse(receiveData,out uid))
		{
			return false;
		}
		return true;
	}

}
