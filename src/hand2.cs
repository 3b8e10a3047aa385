using UnityEngine;

public class hand2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// Lower-case onEnable is not a Unity message, so Unity never calls it.
    /// </summary>
    void onEnable()
    {
    }
}
