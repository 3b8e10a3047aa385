/*
 * Pins every renderer under this object, inactive ones included, to render queue 3000 plus
 * renderQueue and to sorting order sortOrder. Start applies the values once and Update re-applies
 * them each frame.
 */
using UnityEngine;

public class ShowToFront : MonoBehaviour {
    private int baseUIQueue = 3000;
    /// <summary>
    /// Never assigned, so it stays 0 and the sorting order equals sortOrder.
    /// </summary>
    private int baseSordingOrder;
    public int renderQueue = 100;
    public int sortOrder;
    // Use this for initialization
    void Start () {
        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>(true);
        for(int i= 0;  i<renders.Length; i++)
        {
            // With the defaults this gives 3000 + 100 = 3100.
            renders[i].material.renderQueue = baseUIQueue + renderQueue;
            renders[i].sortingOrder = baseSordingOrder + sortOrder;
        }
    }
	// Update is called once per frame
	void Update () {
        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            // Re-checked each frame, so inspector edits and later-added renderers are picked up.
            if(renders[i].material.renderQueue != baseUIQueue + renderQueue)
            {
                renders[i].material.renderQueue = baseUIQueue + renderQueue;
            }

            if (renders[i].sortingOrder != baseSordingOrder + sortOrder)
            {
                renders[i].sortingOrder = baseSordingOrder + sortOrder;
            }
            
        }
	}
}
