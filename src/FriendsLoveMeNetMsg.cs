/*
 * Carries a friend id, a request state and a list of friend records with a packet string. Unlike
 * the other messages, its friend list starts as null.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
public class FriendsLoveMeNetMsg
{
	private int id;
	private int friendId;
	private StateType statetype_;
	private List<Friend> friendlist;
	private string packetString;

	public FriendsLoveMeNetMsg()
	{
	}

	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	public int FriendId
	{
		get { return friendId; }
		set { friendId = value; }
	}
	
    public StateType stateType
	{
		get { return statetype_; }
		set { statetype_ = value; }
	}

	public List<Friend> FriendList
	{
		get { return friendlist; }
		set { friendlist = value; }
	}

	public string PacketString
	{
		get { return packetString; }
		set { packetString = value; }
	}
}
