/*
 * Carries a player's request to change the daily plan number, with a timestamp and a packet
 * string; it holds data only.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class ChangeScheduleNetMsg
{
	private int id;
	private int playerId;
	private int planNumer;
	private DateTime timpStamp;
	private string packetString;

	public ChangeScheduleNetMsg()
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
	public int PlanNumer
	{
		get { return planNumer; }
		set { planNumer = value; }
	}
	public DateTime TimeStamp
	{
		get { return timpStamp; }
		set { timpStamp = value; }
	}
	public string PacketString
	{
		get { return packetString; }
		set { packetString = value; }
	}


}
