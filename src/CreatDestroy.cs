using UnityEngine;

/// <summary>
/// Test script: each click adds a UIPanel to go or destroys it, flipping on each time.
/// </summary>
public class CreatDestroy : MonoBehaviour {

    public GameObject go;
    bool on;
	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    void OnClick()
    {
        Debug.Log("Working - " + on);
        if (!on)
        {
            // Adds the panel only when one is missing, so repeated clicks create no duplicate.
            NGUITools.AddMissingComponent<UIPanel>(go);
            
        }
        else
        {
            Destroy(go.GetComponent<UIPanel>());
        }
        on = !on;
    }
}
