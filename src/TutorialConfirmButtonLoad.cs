/*
 * Points this button's UIButtonMessage at main menu screen 8 and moves it onto
 * btnHeroLvlUpConfirm, which must already be set, as TutorialConirmTrack does in its Start.
 */
using UnityEngine;

public class TutorialConfirmButtonLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject goMyTeam = MainMenu.instance.screen[8];
		UIButtonMessage ConfirmButtonMessage = GetComponent<UIButtonMessage>();
		ConfirmButtonMessage.target = goMyTeam;

		Transform targetTrans = TutorialSystem.btnHeroLvlUpConfirm.transform;
		transform.position = targetTrans.position;

	}
}
