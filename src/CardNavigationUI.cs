using UnityEngine;

/// <summary>
/// Gives access to the card list grid and the leadership area.
/// </summary>
public class CardNavigationUI : MonoBehaviour {
    
    public GameObject mListCardGrid = null;
    public GameObject mLeaderShipArea = null;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public GameObject GetCardGrid()
    {
        return mListCardGrid;
    }
    
    public GameObject GetLeaderShipArea()
    {
        return mLeaderShipArea;
    }
}
