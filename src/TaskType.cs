/// <summary>
/// Defines a type of task.
/// </summary>
public enum TaskType
{
	/// <summary>
	/// Unknown is 0, the value an unset field holds.
	/// </summary>
	Unknown,
	DungeonPassed,
	Daily
}
