/*
 * Carries one purchase for a player: order and product ids, an internal id, a diamond amount,
 * platform, proxy and server strings, and a list of BookConsumeRecord entries. Each property reads
 * and writes its backing field. The string fields and the record list start empty, while TimeStamp
 * keeps DateTime's default until set.
 */
using System;
using System.Collections.Generic;

public class ShoppingMsg
{	
	private int id;
	private int playerId;
	/// <summary>
	/// UserId and UserIdString are separate fields; setting one does not change the other.
	/// </summary>
	private int userId;
	private string userIdString = string.Empty;
	private string orderId = string.Empty;
	/// <summary>
	/// This field, diamond, platformId, proxyCompony and serverId are public, so code can change
	/// them directly as well as through their properties, with the same effect.
	/// </summary>
	public string productId = string.Empty;
	private int internalId;
	public int diamond;
	private DateTime timpStamp;
    public string platformId = string.Empty;
    public string proxyCompony = string.Empty;
    public string serverId = string.Empty;
    private List<BookConsumeRecord> bookConsumeRecordList = new List<BookConsumeRecord>();
	public ShoppingMsg ()
	{
		
	}
	
	public int Id{
		get{
			return id;
		}
		set {
			id = value;
		}
	}
	
	public int PlayerId{
		get{
			return playerId;
		}
		set {
			playerId = value;
		}
	}
	
	public int UserId{
		get{
			return userId;
		}
		set {
			userId = value;
		}
	}
	
	public string UserIdString{
		get{
			return userIdString;
		}
		set {
			userIdString = value;
		}
	}
	
	public string OrderId{
		get{
			return orderId;
		}
		set {
			orderId = value;
		}
	}
	
	public string ProductId {
		get{
			return productId;
		}
		set {
			productId = value;
		}
	}
	
	public int InternalId {
		get{
			return internalId;
		}
		set {
			internalId = value;
		}
	}
	
	public int Diamond {
		get{
			return diamond;
		}
		set {
			diamond = value;
		}
	}
	
	public DateTime TimeStamp {
		get{
			return timpStamp;
		}
		set {
			timpStamp = value;
		}
	}

    public string PlatformId
    {
        get
        {
            return platformId;
        }
        set
        {
            platformId = value;
        }
    }

    public string ProxyCompony
    {
        get
        {
            return proxyCompony;
        }

        set
        {
            proxyCompony = value;
        }
    }

    public string ServerId
    {
        get
        {
            return serverId;
        }

        set
        {
            serverId = value;
        }
    }

    public List<BookConsumeRecord> BookConsumeRecordList
    {
        get { return bookConsumeRecordList; }
        set { bookConsumeRecordList = value; }
    }
}
