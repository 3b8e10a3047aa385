/*
 * Sets a UILabel's width to a fraction of the display's width at start.
 */
using UnityEngine;

public class LabelWidth : MonoBehaviour {

    public float percent;
	// Use this for initialization
	void Start ()
    {
        UILabel label = this.gameObject.GetComponent<UILabel>();
        Utils.ASSERT(label != null, "can't find UILabel from gameObject.");
        // percent is a fraction of the width: 0.5 on a 1920-pixel-wide display gives 960.
        label.width = Mathf.RoundToInt(percent * Screen.currentResolution.width);
    }
}
