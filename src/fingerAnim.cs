using UnityEngine;
using System.Collections;

/// <summary>
/// Alternates two hand objects about once a second to loop a tap gesture. stage counts the swaps.
/// </summary>
public class fingerAnim : MonoBehaviour {

    public GameObject hand1, hand2;
    public int stage = 1;
	// Use this for initialization
	void Start () {
        StartCoroutine("swap");
	}
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// Moves the animation to the other hand at the same position and restarts its tween. A new
    /// swap coroutine is scheduled after every hand-over.
    /// </summary>
    public void handSwap()
    {
        //start anim
        stage++;
        //hand that is active, take its position.
        GameObject currHand;
        if (hand1.activeSelf)
            currHand = hand1;
        else currHand = hand2;

        //save position
        Vector3 pos = currHand.transform.localPosition;
        //disable the active hand and copy the transform of this hand to the new one.
        currHand.SetActive(false);
        if (currHand.Equals(hand1))
        {
            currHand = hand2;
            StartCoroutine("swap");
        }
        else
        {
            currHand = hand1;
            StartCoroutine("swap");
        }
        currHand.transform.localPosition = pos;
        //enable new hand and play anim
        currHand.SetActive(true);
        TweenPosition tp = currHand.GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.ResetToBeginning();
            tp.Play();
        }
    }
    
    IEnumerator swap()
    {
        // Every third stage resets hand2 to a fixed spot and restarts the count, with an extra
        // one-second pause.
        if (stage == 3)
        {
            yield return new WaitForSeconds(1);
            hand2.transform.localPosition = new Vector3(-39, 42);
            stage = 1; 
            yield return new WaitForSeconds(1);
            handSwap();
        }
        else
        {
            yield return new WaitForSeconds(1);
            handSwap();
        }
    }
}
