/*
 * Battle question panel that turns its GameObject on or off and exposes the inspector-assigned
 * WordBattleLevelUI through a read-only property.
 */
using UnityEngine;

public class BattleQuestionUI : MonoBehaviour {
    public WordBattleLevelUI mWordBattleLevelUI;
	// Use this for initialization
	void Start () {

	}

	void Update () {

	}

    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }
    
	public WordBattleLevelUI wordBattleLevelScript {
		get {
			return mWordBattleLevelUI;	
		}
	}
}
