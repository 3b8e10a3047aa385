/*
 * A tab toggle that fades its front sprite in 0.15 seconds, to alpha 1 when active and 0 when
 * inactive. Start applies StartActived once. A click activates an inactive tab, and deactivates an
 * active one only when autoCheck is set. SetState and SwitchState change the state from code and
 * play the same fade.
 */
using UnityEngine;

public class TabButton : MonoBehaviour
{
    public UISprite front;
    public UISprite back;
    public bool StartActived;
    public bool autoCheck;
    public UILabel tabLabel;
    public Animation checkAnimation;

    private bool isActived;

    private void Start()
    {
        if (StartActived)
        {
            isActived = true;
        }

        SetState(isActived);
    }

    private void Update()
    {
    }
    
    /// <summary>
    /// NGUI sends OnClick; an active tab ignores the click unless autoCheck allows toggling it off.
    /// </summary>
    private void OnClick()
    {
        Debug.Log(string.Format("TabButton Name:[{0}]", gameObject.name));

        if (!isActived)
        { 
            SetState(true);
        }
        else
        {
            if (autoCheck)
            {
                SetState(false);
            }
        }
    }

    public void SetVisible(bool bevisible)
    {
        gameObject.SetActive(bevisible);
    }

    public bool IsActived()
    {
        return isActived;
    }

    public void SetState(bool bactive)
    {
        isActived = bactive;

        PlayTweenAnim(isActived);
    }

    public void PlayTweenAnim(bool forward)
    {
        // The target alpha follows isActived, which SetState and SwitchState assign just before
        // calling this.
        if (!isActived)
        {
            TweenAlpha.Begin(front.gameObject, 0.15f, 0);
        }
        else
        {
            TweenAlpha.Begin(front.gameObject, 0.15f, 1);
        }
    }

    public void SwitchState()
    {
        // Flips the current state, e.g. active becomes inactive and fades to 0.
        isActived = !isActived;

        PlayTweenAnim(isActived);
    }

    public void SetLabel(string stext)
    {
        tabLabel.text = stext;
    }
}
