/*
 * Carries an evolution request: the source card, the resulting target card and the material cards
 * used up. Source and target start as null; the material list starts empty.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
public class EvolutionNetMsg
{
	private int id;
	private int playerId;
    private TeamCharacter sourceCard = null;
    private TeamCharacter targetCard = null;
	private List<TeamCharacter> materialCardList = new List<TeamCharacter>();

	public EvolutionNetMsg()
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

	public List<TeamCharacter> MaterialCardList
	{
		get { return this.materialCardList; }
		set { this.materialCardList = value; }
	}

	public TeamCharacter SourceCard
	{
		get { return this.sourceCard; }
		set { this.sourceCard = value; }
	}

	public TeamCharacter TargetCard
	{
		get { return this.targetCard; }
		set { this.targetCard = value; }
	}
}
