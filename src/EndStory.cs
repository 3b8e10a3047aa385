/*
 * Starts the "part2" state on the first Animator under E1.
 */
using UnityEngine;

public class EndStory : MonoBehaviour {
	public GameObject E1;
	public GameObject EndStorySelf;
	
	public void E1Play() {
		Animator anim  = E1.GetComponentInChildren<Animator>();
		anim.Play("part2");
	}
}
