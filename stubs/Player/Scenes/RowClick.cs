// Stand-in for the button wiring of a row made from a missing prefab: a click on the row runs the handler the prefab wires (listHandler where the row sits in that list).
using System;
using UnityEngine;

public class RowClick : MonoBehaviour
{
    public string handler;
    public Type list;
    public string listHandler;

    void OnClick() { SendMessage(list != null && GetComponentInParent(list) != null ? listHandler : handler, SendMessageOptions.DontRequireReceiver); }
}
