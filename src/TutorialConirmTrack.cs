using UnityEngine;

public class TutorialConirmTrack : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Registers this object globally so TutorialConfirmButtonLoad can move its own button onto
		// it.
		TutorialSystem.btnHeroLvlUpConfirm = gameObject;
	}
}
