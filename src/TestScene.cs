using UnityEngine;

/// <summary>
/// Test script: F1 opens the child curtain and F2 closes it.
/// </summary>
public class TestScene : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyUp(KeyCode.F1))
        {
            // Throws if no CurtainAnimation exists among the children.
            CurtainAnimation curtain = this.gameObject.GetComponentInChildren<CurtainAnimation>();

            curtain.Open();
        }
        else if (Input.GetKeyUp(KeyCode.F2))
        {
            CurtainAnimation curtain = this.gameObject.GetComponentInChildren<CurtainAnimation>();
            curtain.Close();
        }
	}
}
