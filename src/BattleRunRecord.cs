/*
 * Records a player id, a run type and a local start time.
 */
using System;

public class BattleRunRecord
{    
    public int PlayerId;    
    public DateTime StartTime = DateTime.Now;
    public int Type;
}
