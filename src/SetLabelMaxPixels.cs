/*
 * Sets the label's line width once at Start: widthPercent 0.5 at a width of 1920 gives 960.
 */
using UnityEngine;

public class SetLabelMaxPixels : MonoBehaviour {
    public UILabel label;
    public float widthPercent;

    private void Start()
    {
        Utils.ASSERT(label != null, "label can't be null");

        label.lineWidth = Mathf.RoundToInt(widthPercent * Screen.currentResolution.width); 
    }
}
