/*
 * Bundles one player's record with its team characters and friend list under an Id, stamped with a
 * time; the object only stores what callers assign and checks nothing.
 */
using System;
using System.Collections.Generic;

public class PlayerAssembledInfo
{
	private int id;
	private Player _player;
	private List<TeamCharacter> _characters;
	private List<Friend> _friends;
	/// <summary>
	/// Set to the UTC time at construction unless a caller replaces it.
	/// </summary>
	private DateTime _timeStamp = DateTime.UtcNow;
	
	public PlayerAssembledInfo()
	{}
	
	public int Id
	{
		get { return id; }
		set { id = value;}
	}
	public Player player
	{
		get { return _player; }
		set { _player = value; }
	}
	public List<TeamCharacter> characters
	{
		get { return _characters; }
		set { _characters = value; }
	}
	public List<Friend> friends
	{
		get { return _friends; }
		set { _friends = value; }
	}
	public DateTime timeStamp
	{
		get { return _timeStamp; }
		set { _timeStamp = value; }
	}
}
