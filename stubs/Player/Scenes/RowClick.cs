// Stand-in for the button wiring of a row made from a missing prefab: a click on the row runs the handler the prefab wires (listHandler where the row sits in one of those lists).
using System;
using UnityEngine;

public class RowClick : MonoBehaviour
{
    public string handler;
    public Type[] lists;
    public string listHandler;

    void OnClick() { SendMessage(lists != null && Array.Exists(lists, l => GetComponentInParent(l) != null) ? listHandler : handler, SendMessageOptions.DontRequireReceiver); }
}
