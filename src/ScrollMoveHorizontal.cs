/*
 * On start, loops a linear local move from the position in to back to the object's placed
 * position, each pass lasting duration seconds.
 */
using UnityEngine;

public class ScrollMoveHorizontal : MonoBehaviour {

    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;
    public float duration = 2.0f;


    void Start()
    {
        iTween.MoveFrom(this.gameObject,  iTween.Hash("position", to, "islocal", true, "time", duration, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
    }

    void Update()
    {

    }
}
