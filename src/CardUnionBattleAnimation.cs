/*
 * Fills up to four labels under labelGrid with names, in a fixed order, and restarts each filled
 * label's scale tween. Any label slot beyond the list is hidden.
 */
using UnityEngine;
using System;

public class CardUnionBattleAnimation : MonoBehaviour {
    
    public GameObject labelGrid = null;
    
    #region Unity Default Functions
    void Start()
    {
    }

    void Update()
    {
    }
    #endregion

    public void SetLabels(System.Collections.Generic.List<string> names)
    {
        // The true argument includes inactive labels, so labels hidden by an earlier call are
        // found and reactivated.
        UILabel[] labels = labelGrid.GetComponentsInChildren<UILabel>(true);
        
        for(int i = 0; i < labels.Length; i++)
        {
            labels[i].gameObject.SetActive(true);
        }
        
        // Sorting by GameObject name gives a stable order, since child search order is not used.
        Array.Sort(labels, (UILabel x, UILabel y) => {return x.name.CompareTo(y.name); });
        
        // Expects at least four labels in the grid. With 2 names, labels 0 and 1 get text and a
        // tween, and labels 2 and 3 are hidden.
        int size = Mathf.Min(4, names.Count);
        for(int i = 0; i < size; i++)
        {
            labels[i].text = names[i];
            TweenScale tw = labels[i].gameObject.GetComponent<TweenScale>();
            tw.ResetToBeginning();
            tw.PlayForward();
        }
        
        for(int i = size; i < 4; i++)
        {
            labels[i].gameObject.SetActive(false);
        }
    }
}
