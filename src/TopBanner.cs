using UnityEngine;

public class TopBanner : MonoBehaviour
{
	public GameObject mainContent;
	public GameObject[] objects;

	// Use this for initialization
	void Start ()
	{
		float parentHeight = mainContent.transform.localScale.y;
		foreach (GameObject go in objects) {
			float childHeight = go.transform.localScale.y;
			Vector3 newPosition = go.transform.localPosition;
			// Aligns each object's top edge with the top of mainContent, treating localScale.y as
			// height. For example, a parent of 100 and a child of 20 give y = 40.
			newPosition.y = (parentHeight - childHeight) * 0.5f;
			go.transform.localPosition = newPosition;
		}
	}



}
