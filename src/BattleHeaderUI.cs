/*
 * Battle header component that hands out its inspector-assigned quick and pause button objects and
 * turns its whole GameObject on or off.
 */
using UnityEngine;

public class BattleHeaderUI : MonoBehaviour {

    public GameObject mQuickButton;
    public GameObject mPauseButton;

	void Start () {
	
	}

	void Update () {
	
	}

    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }

    public GameObject GetPauseButton()
    {
        return mPauseButton;
    }

    public GameObject GetQuickButton()
    {
        return mQuickButton;
    }
}
