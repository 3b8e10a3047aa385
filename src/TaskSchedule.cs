/// <summary>
/// Holds a private id and progress value, with only a default constructor.
/// </summary>
public class TaskSchedule
{	
	private int id;
	private int progress;

	public TaskSchedule ()
	{
	}
}
