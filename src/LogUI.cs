/*
 * On-screen log. Each Log call takes a row, writes a numbered, timestamped line and has the
 * UITable sort rows by name and reposition them. GetObject makes rows from the LogObject prefab
 * until 500 exist, then reuses the oldest queued row and renames it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LogUI : MonoBehaviour {
    public GameObject itemGrid;
    
    #region fields
    int firstIndex;
    int curIndex;

    int MaxNumber = 500;
    Queue<GameObject> objectstack = new Queue<GameObject>();
    #endregion fields

    // Use this for initialization
    void Awake() {
        
    }

    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyUp(KeyCode.F1)) {
        }
    }

    public GameObject GetObject() {
        GameObject targetObject = null;
        // Ten-digit zero padding keeps alphabetic sorting in creation order: logobject0000000042
        // sorts before logobject0000000100.
        string name = string.Format("logobject{0:D10}", curIndex);
        if (curIndex < MaxNumber || objectstack.Count == 0) {
            targetObject = UISystem.Instance.LoadUIPrefab(name, itemGrid, "UIPrefabs/LogObject");
        }
        else {
            targetObject = objectstack.Dequeue();
            targetObject.name = name;
            targetObject.transform.name = name;
        }
        curIndex++;
        objectstack.Enqueue(targetObject);
        return targetObject;
    }

    public void Log(string text) {
        GameObject item = GetObject();
        UILabel label = item.GetComponent<UILabel>();
        // curIndex was already incremented in GetObject, so the first line shows 1.
        label.text = string.Format("[{0} {1}]: {2}", curIndex, DateTime.Now.ToString(), text);
        UITable table = itemGrid.GetComponent<UITable>();
        table.sorting = UITable.Sorting.Alphabetic;
        table.repositionNow = true;

    }
}
