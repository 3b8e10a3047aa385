/*
 * Event with no data; only its type matters when states bind reactions.
 */
using UnityEngine;
using StateChart;

public class WordAnimIdleEvent : IEvent
{
    public WordAnimIdleEvent()
    {
    }
}
