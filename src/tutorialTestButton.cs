/*
 * On start, opens a tutorial overlay that highlights this object with a test dialog, lets a click
 * anywhere advance, puts the dialog at the bottom and points the arrow below.
 */
using UnityEngine;

public class tutorialTestButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
        TutorialTemplate tutTemplate = TutorialSystem.CreateTutorialTemplate().GetComponent<TutorialTemplate>();

        tutTemplate.SetDialog("Test Button!");
        tutTemplate.ConinueOnAnywhereClick(true);
        tutTemplate.ToggleTargetOn(gameObject);
        tutTemplate.setPos(TutorialTemplate.position.bottom);
        tutTemplate.TargetArrow(false, PointerArrow.AboveBellow.below);

        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
