using UnityEngine;

/// <summary>
/// Holds no state or behaviour beyond an empty MonoBehaviour shell.
/// </summary>
public class GuildAttackRankWindow : MonoBehaviour {
	public GuildAttackRankWindow() {
	}
		
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
