/*
 * TeamCharacter extends Character with an owner, an obtain date, experience and team placement.
 * The placement fields start at -1 for no team, and JoinTeam and LeaveTeam set or clear TeamIndex
 * and TeamOrder together. The Clone methods copy the base Character data first through base.Clone,
 * then the fields declared here.
 */
using System;
using System.Xml.Serialization;

public class TeamCharacter : Character
{	
	private int id;
	private int playerId;
	private DateTime obtainDate;
	private int exp;
	
	private TeamStatus status;
	private int teamPos=-1;
	private int teamIndex=-1;
	private int teamOrder=-1;
	
	public TeamCharacter ()
	{
		
	}

	public TeamCharacter(Character ch) {
		base.Clone (ch);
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
	
	public DateTime ObtainDate{
		get{
			return obtainDate;
		}
		set {
			obtainDate = value;
		}
	}
	
	public int Exp{
		get{ 
			return exp ; 
		}
		set {
			exp = value; 
		}
	}
	
	public TeamStatus Status{
		get{
			return status;
		}
		set {
			status = value;
		}
	}
	
	public int TeamPos{
		get{ 
			return teamPos ; 
		}
		set {
			teamPos = value; 
		}
	}

	public int TeamIndex{
		get{ 
			return teamIndex ; 
		}
		set {
			teamIndex = value; 
		}
	}

    /// <summary>
    /// 是否是队长
    /// </summary>
	public bool IsLeader() {
		return (TeamIndex == 0);
	}

	public int TeamOrder{
		get{
			return teamOrder;
		}
		set {
			teamOrder = value;
		}
	}
	
	public bool IsInTeam() {
		// Only TeamOrder is checked, so TeamIndex and TeamPos do not affect the answer.
		return (TeamOrder == -1) ? false : true;
	}
	
	public void LeaveTeam() {
		// TeamPos is not reset here.
		TeamIndex = -1;
		TeamOrder = -1;
	}
	
	public void JoinTeam(int index, int battleorder) {
		TeamIndex = index;
		TeamOrder = battleorder;
	}
	
	public void SwapTeam(TeamCharacter other) {
		// Only TeamIndex is exchanged; TeamOrder and TeamPos stay with each character.
		int temp = TeamIndex;
		TeamIndex = other.TeamIndex;
		other.TeamIndex = temp;
	}
	
	public TeamCharacter Clone() 
	{
		// The base copy is passed to the TeamCharacter(Character) constructor to fill a new
		// object's base data before the fields below are set.
		Character basech = base.Clone ();
		TeamCharacter ch=new TeamCharacter (basech);
		ch.Id = Id;
		ch.PlayerId = PlayerId;
		ch.ObtainDate = ObtainDate;
		ch.Exp = this.exp;
		ch.Status = Status;
		ch.TeamPos = TeamPos;
		ch.TeamIndex = TeamIndex;
		ch.TeamOrder = TeamOrder;
		return ch;
	}
	
	public void Clone(TeamCharacter other) {
		base.Clone (other);
		this.Id = other.Id;
		this.PlayerId = other.PlayerId;
		this.ObtainDate=other.ObtainDate;
		this.Exp = other.exp;
		this.Status = other.Status;
		this.TeamPos = other.TeamPos;
		this.TeamIndex = other.TeamIndex;
		this.TeamOrder = other.TeamOrder;
	}

	/// <summary>
	/// Clone the specified basechar.
	/// </summary>
	/// <returns>just base info.</returns>
	/// <param name="basechar">Basechar.</param>
	public void CloneBase(Character basechar){
		// Only the base Character data is replaced; the fields declared in this class keep their
		// values.
		base.Clone (basechar);
	}
}
