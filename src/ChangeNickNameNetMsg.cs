/*
 * Carries a player's request to change nickname and gender, with a timestamp and a packet string;
 * a new message starts with an empty nickname and Gender.Unknow.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class ChangeNickNameNetMsg
{
	private int id;
	private int playerId;
    private string newNickName = string.Empty;
	private Gender gender = Gender.Unknow;
	private DateTime timpStamp;
	private string packetString;

	public ChangeNickNameNetMsg()
	{
	}

	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	public int PlayerId
	{
		get { return playerId; }
		set { playerId = value; }
	}
	public string NewNickName
	{
		get { return newNickName; }
		set { newNickName = value; }
	}
	public DateTime TimeStamp
	{
		// TimeStamp is backed by the timpStamp field.
		get { return timpStamp; }
		set { timpStamp = value; }
	}
	public Gender NewGender
	{
		get { return gender; }
		set { gender = value; }
	}
	public string PacketString
	{
		get { return packetString; }
		set { packetString = value; }
	}


}
