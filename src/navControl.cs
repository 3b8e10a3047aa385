/*
 * Drives a row of child buttons: ActiveButtons shows the first n children, labels them and selects
 * one, ButtonChange marks the selected button and nudges it down, and ButtonReact runs the action
 * whose index matches the clicked button's name.
 */
using UnityEngine;
using System.Collections.Generic;
public class navControl : MonoBehaviour {
	
	private GameObject activeButton;
	private int isActived;
	private int childCount;
	private GameObject[] buttons;

	private List<EventDelegate> Actions;
	void Start () {
		childCount = this.transform.childCount;
		buttons = new GameObject[this.transform.childCount];
		for (int i = 0; i < this.transform.childCount; i++) {
		    buttons[i] = this.transform.GetChild(i).gameObject;
		}

	}

	public void ActiveButtons(int noOfButtons){
		// Clamps to 0..childCount; for example, 7 with 4 children shows all 4 and -1 shows none.
		if (noOfButtons>childCount){
			noOfButtons = childCount;
		}else if (noOfButtons<0){
			noOfButtons = 0;
		}
		for (int i=0;i<childCount;i++){
			if (i<noOfButtons){
				buttons[i].SetActive(true);
			}else{
				buttons[i].SetActive(false);			
			}
		}
		isActived = noOfButtons;
		ButtonChange(buttons[0]);
		// Actions are cleared on every reconfiguration, so callers set them afterwards through
		// buttonActions.
		Actions = null;
	}
	
	public void ActiveButtons(int noOfButtons, string[] names, int activeButton = 0){
		// Runs Start early when this is called before Start, such as from another object's
		// OnEnable.
		if (buttons == null){
			Start();
		}
		if (noOfButtons>childCount){
			noOfButtons = childCount;
		}else if (noOfButtons<0){
			noOfButtons = 0;
		}
		for (int i=0;i<childCount;i++){
			if (i<noOfButtons){
				if (i < names.Length){
					buttons[i].transform.GetChild(0).GetComponent<UILabel>().text = names[i];
				}
				buttons[i].SetActive(true);
			}else{
				buttons[i].SetActive(false);			
			}
		}
		isActived = noOfButtons;
		ButtonChange(buttons[activeButton]);
		Actions = null;
	}
	
	public void setActiveButton(int btn){
		ButtonChange(buttons[btn]);
	}
	/// <summary>
	/// Only the first isActived buttons are updated. Subtracting Vector3.down/35 raises the old
	/// selection by 1/35 while the new one drops by 1/35, so reselecting the current button moves
	/// it up and back, for no net change.
	/// </summary>
	private void ButtonChange(GameObject obj){

		for (int i=0;i<isActived;i++){

				if (buttons[i]==obj){
					if (activeButton !=null){
					activeButton.transform.position = activeButton.transform.position - Vector3.down/35;
					}
					activeButton = obj;
					obj.GetComponent<UISprite>().spriteName ="isselect";
					obj.GetComponent<UIButton>().normalSprite ="isselect";
					obj.transform.position = obj.transform.position - Vector3.up/35;
				}else{
					buttons[i].GetComponent<UISprite>().spriteName ="noselect";
					buttons[i].GetComponent<UIButton>().normalSprite ="noselect";
				}

		}
	}


	/// <summary>
	/// Names button1 to button4 map to Actions 0 to 3, each used only when that many actions exist;
	/// the selection changes either way.
	/// </summary>
	public void ButtonReact(GameObject obj){
		if (Actions!=null){
		if (obj.name=="button1"&& Actions.Count>0){
			Actions[0].Execute();
		}else if (obj.name=="button2"&& Actions.Count>1){
			Actions[1].Execute();
		}else if (obj.name=="button3"&& Actions.Count>2){
			Actions[2].Execute();
		}else if (obj.name=="button4"&& Actions.Count>3){
			Actions[3].Execute();
		}
		}
		ButtonChange(obj);
	}

	public void buttonActions(List<EventDelegate> Action){
			Actions = Action;



	}

}
