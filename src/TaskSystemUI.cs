using UnityEngine;

/// <summary>
/// Start and Update are empty; the component adds no behaviour yet.
/// </summary>
public class TaskSystemUI : MonoBehaviour {

    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
