/*
 * Test hook for an Animator. Releasing F1, F2 or F3 sets trigger Run1, Run2 or Run3, and F4 plays
 * state All. Keys released in the same frame all fire.
 */
using UnityEngine;

//测试用
public class ExpeidtionTest : MonoBehaviour {
    public Animator animator;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyUp(KeyCode.F1))
        {
            Debug.Log("Run1");
            animator.SetTrigger("Run1");
        }
        if(Input.GetKeyUp(KeyCode.F2))
        {
            Debug.Log("Run2");
            animator.SetTrigger("Run2");
        }
        if (Input.GetKeyUp(KeyCode.F3))
        {
            Debug.Log("Run3");
            animator.SetTrigger("Run3");
        }
        if (Input.GetKeyUp(KeyCode.F4))
        {
            Debug.Log("All");
            // Play switches to the state at once and ignores transition conditions.
            animator.Play("All");
        }
	}
}
