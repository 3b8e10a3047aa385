using UnityEngine;

/// <summary>
/// Popup that hides itself when closed.
/// </summary>
public class WaitingPopup : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }

    public void OnClose(GameObject go)
    {
        SetVisible(false);
    }
}
