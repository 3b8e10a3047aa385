using UnityEngine;

/// <summary>
/// Test script: a click passes names and count to nav, starting at index 0.
/// </summary>
public class Control3 : MonoBehaviour {

    public string[] names;
    public int count;
    public navControl nav;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnClick()
    {
        // These local arrays are never used.
        GameObject[] obj = new GameObject[2];

        string[] wordOriginal = new string[2];
        string[] wordTranslate = new string[2];
        Debug.Log("Test control click - " + names.Length);


        nav.ActiveButtons(count, names, 0);
    }
}
