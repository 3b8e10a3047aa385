/*
 * Carries a friend-list message for one player: message id, player id, player level, a refresh
 * flag, a list of Friend entries and a packet string.
 */
using System.Collections.Generic;

public class UnknownFriendNetMsg {
	private int id;
	private int playerId;
	private int playerLevel;
	private bool needrefresh;
	/// <summary>
	/// The list starts empty rather than null, while packetString stays null until set.
	/// </summary>
	private List<Friend> friendlist=new List<Friend>();
	private string packetString;
	
	public UnknownFriendNetMsg(){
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

	public int PlayerLevel{
		get{
			return playerLevel;
		}
		
		set {
			playerLevel = value;
		}
	}
	
	public bool NeedreFresh{
		get{
			return needrefresh;
		}		
		set {
			needrefresh = value;
		}
	}

	/// <summary>
	/// Gets or sets the friend list.
	/// </summary>
	/// <value>The friend list.</value>
	public List<Friend> FriendList{
		get{ 
			return friendlist ; 
		}
		set {
			friendlist = value;
		}
	}
	
	public string PacketString{
		get{
			return packetString;
		}
		set {
		packetString = value; 
		}
	}
}
