using UnityEngine;

public class TutorialTipFrame : MonoBehaviour
{
    /// <summary>
    /// Outline sprite that is placed and sized over a target to highlight it.
    /// </summary>
    public UISprite frameSprite;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
       
	}

    /// <summary>
    /// Show or hide the tutorial tip frame
    /// </summary>
    /// <param name="visible_">Visible</param>
    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }

    /// <summary>
    /// Set the position of this frame
    /// </summary>
    /// <param name="pos"></param>
    public void SetPosition(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    /// <summary>
    /// Set the dimentions of the sprite
    /// </summary>
    /// <param name="w"></param>
    /// <param name="h"></param>
    public void SetDimensions(int w, int h)
    {
        frameSprite.SetDimensions(w, h);
    }

    /// <summary>
    /// Scales and transforms the sprite to focus on target. Used to highlight a target.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="rootTransform"></param>
    public void AttachTo(GameObject target, Transform rootTransform, bool considerInactive)
    {
        // Calculate the target's bounds
        Bounds TargetBound = UITools.CalcWrapBounds(target, considerInactive, true);
        
        // Convert target bounds center to world space
        Vector3 TargetBoundWorld = target.transform.TransformPoint(TargetBound.center);

        // I assume that rootTransform is the root or the root's first child
        Vector3 TargetBoundRoot = rootTransform.InverseTransformPoint(TargetBoundWorld);

        // Move to the target bounds position
        transform.localPosition = TargetBoundRoot;

        // Resize the sprite to match the target bounds
        frameSprite.SetDimensions((int)TargetBound.size.x + 4, (int)TargetBound.size.y + 13);
    }
}
