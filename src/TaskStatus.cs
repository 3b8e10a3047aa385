/// <summary>
/// Defines a task status.
/// </summary>
public enum TaskStatus
{
	/// <summary>
	/// InProgress is 0, so an unset status reads as InProgress.
	/// </summary>
	InProgress,
    Complete,
	Close
}
