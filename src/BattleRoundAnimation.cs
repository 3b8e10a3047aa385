using UnityEngine;

public class BattleRoundAnimation : MonoBehaviour {

    public TweenAlpha alphaScript;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Restarts the fade from the start, so the banner replays even mid-tween. The label shows, for
    /// example, "Round 2/5".
    /// </summary>
    public void Play(int battleindex, int battlecount)
    {
        alphaScript.ResetToBeginning();
        alphaScript.PlayForward();

        UILabel roundLabel = gameObject.GetComponentInChildren<UILabel>();
        roundLabel.text = string.Format("Round {0}/{1}", battleindex, battlecount);
    }
}
