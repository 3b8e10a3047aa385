// Defines the player current status.
public enum PlayerStatus
{
	/// <summary>
	/// Offline is 0, so an unset status reads as Offline.
	/// </summary>
	Offline,
	Online,
	Invalid
}
