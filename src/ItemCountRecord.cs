/*
 * Plain data holder pairing an item id with a count, both settable through properties; the
 * parameterless constructor leaves both at zero.
 */
using UnityEngine;

public class ItemCountRecord
{
    private int itemid; 
    private int count;

    public ItemCountRecord()
    {
    }
    public ItemCountRecord(int id, int count_)
    {
        itemid = id;
        count = count_;
    }
    public int ItemId
    {
        get { return itemid; }
        set { itemid = value; }
    }

    public int Count
    {
        get { return count; }
        set { count = value; }
    }
}
