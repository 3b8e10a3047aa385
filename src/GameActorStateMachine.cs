using UnityEngine;

/// <summary>
/// MonoBehaviour with empty Start and Update.
/// </summary>
public class GameActorStateMachine : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
