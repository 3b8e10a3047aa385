/*
 * Holds one row of level data: a level number, an experience value and three bonus amounts, all
 * plain settable integers. Distance subtracts another row field by field to give the change
 * between two rows.
 */
using UnityEngine;

public class PlayerLevel
{
	private int level;
	private int exp;
	private int staminaBonus;
	private int leadershipBonus;
	private int maxfriendBonus;
	
	public PlayerLevel()
	{ }
	
	public int Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}
	public int Exp
	{
		get
		{
			return exp;
		}
		set
		{
			exp = value;
		}
	}
	public int StaminaBonus
	{
		get
		{
			return staminaBonus;
		}
		set
		{
			staminaBonus = value;
		}
	}
	public int LeadershipBonus
	{
		get
		{
			return leadershipBonus;
		}
		set
		{
			leadershipBonus = value;
		}
	}
	public int MaxfriendBonus
	{
		get
		{
			return maxfriendBonus;
		}
		set
		{
			maxfriendBonus = value;
		}
	}
	
	/// <summary>
	/// Each result field is this minus other, so level 5 against level 3 gives Level 2; fields go
	/// negative when other holds the larger value.
	/// </summary>
	public PlayerLevel Distance(PlayerLevel other)
	{
		PlayerLevel playerlevel = new PlayerLevel();
		playerlevel.level = level - other.level;
		playerlevel.exp = exp - other.exp;
		playerlevel.leadershipBonus = leadershipBonus - other.leadershipBonus;
		playerlevel.maxfriendBonus = maxfriendBonus - other.maxfriendBonus;
		playerlevel.staminaBonus = staminaBonus - other.staminaBonus;
		return playerlevel;
	}
}
