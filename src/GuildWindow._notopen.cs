/*
 * Hides the tab bar each time this window is enabled.
 */
using UnityEngine;


public class GuildNotOpenWindow : GuildbaseUI 
{
	// Use this for initialization
	void Start () 
    {
	
	}

    void Update()
    {}

    void OnEnable()
    {
        TabController.Instance.HideTab(true);
    }
}
