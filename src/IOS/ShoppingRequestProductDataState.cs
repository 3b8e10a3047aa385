/*
 * Declares three empty marker events for the iOS shopping chart; they carry no data.
 */
using UnityEngine;

namespace IOS
{
    public class ToRequestProductDataStateEvent : StateChart.IEvent
    {
    }

    public class ShoppingRequestProductDataRecieveEvent : StateChart.IEvent
    {
    }

    public class ShoppingAwaitingConfirmationEvent : StateChart.IEvent
    {
    }
}
