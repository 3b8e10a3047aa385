/*
 * On click, creates the assigned prefab at the world origin as a sibling of this object, then sets
 * its local scale to its current world scale.
 */
using UnityEngine;

public class LoadPrefab : MonoBehaviour {
    public UnityEngine.Object ScrollViewContainer;
    void  OnClick()
    {
        GameObject UIscrollView = (GameObject)Instantiate(ScrollViewContainer, Vector3.zero, transform.rotation);
        UIscrollView.transform.parent = transform.parent;
        UIscrollView.transform.localScale = UIscrollView.transform.lossyScale;


    }


    // Update is called once per frame
    void Update ( ) {
	
	}
}
