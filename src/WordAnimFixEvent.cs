/*
 * Event with no data; state reactions are bound to its type.
 */
using UnityEngine;
using StateChart;

public class WordAnimFixEvent : IEvent
{
    public WordAnimFixEvent()
    {
    }
}
