using UnityEngine;
public class testLoader : MonoBehaviour {
/// <summary>
/// Only holds a reference to a navControl; this component has no behaviour of its own.
/// </summary>
public  navControl nav;
	// Use this for initialization
	void Start () {

	}
	// Update is called once per frame
	void Update () {
	
	}
}
