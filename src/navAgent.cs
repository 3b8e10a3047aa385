/*
 * Configures the shared Navigation panel's button count, labels, selected button and actions, on
 * enable or, when ActiveOnClick is set, on click instead.
 */
using UnityEngine;
using System.Collections.Generic;
public class navAgent : MonoBehaviour {
	private navControl navigationPanel;
	public bool ActiveOnClick; 
	public string[] ButtonNames;
	public int activeButton;
	public List<EventDelegate> ButtonActions = new List<EventDelegate>();
	// Use this for initialization
	void OnEnable () {
		navigationPanel = GameObject.Find("Navigation").GetComponent<navControl>();
		if(!ActiveOnClick){
		// ActiveButtons clears the panel's actions, so buttonActions must be called after it.
		navigationPanel.ActiveButtons(ButtonNames.Length, ButtonNames,activeButton);
		navigationPanel.buttonActions(ButtonActions);
		}
	}

	void OnClick(){
		navigationPanel = GameObject.Find("Navigation").GetComponent<navControl>();
		if(ActiveOnClick){
			navigationPanel.ActiveButtons(ButtonNames.Length, ButtonNames,activeButton);
			navigationPanel.buttonActions(ButtonActions);
		}

	}

}
