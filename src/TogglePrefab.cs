/*
 * Each click alternately spawns a copy of ScrollViewContainer as a sibling of this object and
 * destroys that copy, tracking the live copy in p and the toggle state in clicked.
 */
using UnityEngine;

public class TogglePrefab : MonoBehaviour {


	public Object ScrollViewContainer;

	private int i;
	private GameObject p;

	private bool clicked;


	void OnClick(){
		if(clicked){
			Object.DestroyObject(p);
			clicked = false;
		}else{
			p = (GameObject)Object.Instantiate(ScrollViewContainer, Vector3.zero,transform.rotation);
			p.transform.parent = this.transform.parent;
			p.name="ScrollViewPanel"+i++;
			p.transform.localScale = p.transform.lossyScale;
			clicked = true;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
