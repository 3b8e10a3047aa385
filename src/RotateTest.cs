using UnityEngine;

public class RotateTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update() 
    {
        // Turns one degree per frame, so the speed depends on frame rate.
        this.gameObject.transform.Rotate(Vector3.up, 1);
	}
}
