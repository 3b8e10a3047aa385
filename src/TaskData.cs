/// <summary>
/// Plain data for one task: its id, type, name, description id, reward id, minimum level and
/// trigger id, each a field behind a get/set property with no checks. TaskConfigTable.LoadFromText
/// fills every field except MinLevel.
/// </summary>
public class TaskData
{
    private int id;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    private TaskType tasktype;

    public TaskType TaskType
    {
        get { return tasktype; }
        set { tasktype = value; }
    }

    private string name = string.Empty;
    
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    private int descid;

    public int DescId
    {
        get { return descid; }
        set { descid = value; }
    }
    private int rewardid;

    public int RewardId
    {
        get { return rewardid; }
        set { rewardid = value; }
    }
    private int minlevel;

    public int MinLevel
    {
        get { return minlevel; }
        set { minlevel = value; }
    }
    private int triggerid;

    public int TriggerId
    {
        get { return triggerid; }
        set { triggerid = value; }
    }
}
