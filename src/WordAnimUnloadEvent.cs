using UnityEngine;
using StateChart;

/// <summary>
/// Event with no data; only its type is used when states bind reactions.
/// </summary>
public class WordAnimUnloadEvent : IEvent
{
    public WordAnimUnloadEvent()
    {
    }
}
