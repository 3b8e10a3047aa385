/*
 * Carries a player's new team as member ids and the cards placed in battle. Both lists start
 * empty, so callers can add to them without a null check.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
public class ChangeTeamNetMsg
{
	private int id;
	private int playerid;
    private List<int> teamMembers = new List<int>();
	private List<TeamCharacter> cardsInBattle = new List<TeamCharacter>();

	public ChangeTeamNetMsg()
	{
	}

	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	public int PlayerId
	{
		get { return playerid; }
		set { playerid = value; }
	}
	public List<int> TeamMembers
	{
		get { return teamMembers; }
		set { teamMembers = value; }
	}
	public List<TeamCharacter> CardsInBattle
	{
		get { return cardsInBattle; }
		set { cardsInBattle = value; }
	}
}
