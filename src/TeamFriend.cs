/// <summary>
/// Pairs a Player record with one TeamCharacter card; both stay null until they are assigned.
/// </summary>
public class TeamFriend
{
	private Player playerProp;
	private TeamCharacter playerCard;

	public TeamFriend ()
	{
	}

	public Player PlayerProp{ 
		get {
			return playerProp;
		}
		set {
			playerProp = value;
		} 
	}

	public TeamCharacter PlayerCard{ 
		get {
			return playerCard;
		}
		set {
			playerCard = value;
		} 
	}
}
