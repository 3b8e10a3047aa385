using UnityEngine;

// One answer option of a battle question; its mark child is shown on the right answer.
public class AnswerItemTemplate : MonoBehaviour
{
    public GameObject markObject;

    public GameObject GetMarkObject()
    {
        return markObject;
    }
}
