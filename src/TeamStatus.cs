// It describes how to get this team.
public enum TeamStatus
{
	/// <summary>
	/// New is 0, the default; Normal is 1 and Protected is 2.
	/// </summary>
	New,
	Normal,
	Protected
}
