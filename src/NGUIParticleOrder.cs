/*
 * Keeps every renderer under this object, inactive ones included, on the same sorting order as
 * backSprite's renderer and one render queue step above its material. Awake sets the sorting order
 * once, and Update re-applies both values each frame.
 */
using UnityEngine;

public class NGUIParticleOrder : MonoBehaviour {
    public UISprite backSprite;
    // Use this for initialization
    void Awake () {
        
        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>(true);
       
        foreach (Renderer r in renders)
        {
            // Awake copies only the sorting order; the render queue is first set in Update.
            r.sortingOrder = backSprite.GetComponent<Renderer>().sortingOrder;
        }
     
    }
    void Start()
    {
     
    }
   
    // Update is called once per frame
    void Update () {

        // The list is fetched again each frame, so renderers added after Awake are also kept in
        // step.
        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            // Adding one queues these renderers right after the sprite, so they draw over it.
            if (renders[i].material.renderQueue != backSprite.GetComponent<Renderer>().material.renderQueue + 1)
            {
                renders[i].material.renderQueue = backSprite.GetComponent<Renderer>().material.renderQueue + 1;
            }
            if(renders[i].sortingOrder != backSprite.GetComponent<Renderer>().sortingOrder)
            {
                renders[i].sortingOrder = backSprite.GetComponent<Renderer>().sortingOrder;
            }
        }
	}
}
