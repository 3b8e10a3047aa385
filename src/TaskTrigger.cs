/*
 * Holds one task trigger as plain data: an id, an integer trigger type and four integer
 * parameters, each a field behind a get/set property with no checks or logic of its own.
 */
using UnityEngine;

public class TaskTrigger{
    
    
    private int id;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    private int triggertype;

    public int TriggerType
    {
        get { return triggertype; }
        set { triggertype = value; }
    }

    private int param1;

    public int Param1
    {
        get { return param1; }
        set { param1 = value; }

    }

    private int param2;

    public int Param2
    {
        get { return param2; }
        set { param2 = value; }
    }

    private int param3;

    public int Param3
    {
        get { return param3; }
        set { param3 = value; }
    }

    private int param4;

    public int Param4
    {
        get { return param4; }
        set { param4 = value; }
    }
}
