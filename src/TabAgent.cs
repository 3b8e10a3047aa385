/*
 * Describes one screen's tabs: names, actions, a starting index and a back action. While enabled,
 * it registers itself with the TabController found under its UIRoot, and it unregisters when
 * disabled. The remaining methods give index-checked access to names and actions and store the
 * last tab only when EnableTabHistory is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TabAgent : MonoBehaviour
{
    public List<string> ButtonNames;
    public List<EventDelegate> ButtonActions = new List<EventDelegate>();
    public int StartTabIndex;
    public bool EnableTabHistory;

    public string ReactionName = "返回";
    public EventDelegate ReactCallback;

    private int OriginStartIndex;
    public EventDelegate OnEnterCallback; 

    private void Awake()
    {
        // Keeps the inspector's start index before SetDefaultStartTabIndex can overwrite it.
        OriginStartIndex = StartTabIndex;
    }

    private void OnEnable()
    {
        Debug.Log("onenable " + gameObject.name);

        // Searches the whole UI tree under the nearest UIRoot ancestor, not only this object's
        // parents.
        TabController tab = NGUITools.FindInParents<UIRoot>(gameObject).gameObject.GetComponentInChildren<TabController>();

        if (tab != null)
        {
            tab.SetTabAgent(this);
        }
    }

    private void OnDisable()
    {
        Debug.Log("ondisable " + gameObject.name);

        TabController tab = NGUITools.FindInParents<UIRoot>(gameObject).gameObject.GetComponentInChildren<TabController>();

        if (tab != null)
        {
            tab.RemoveTabAgent(this);
        }
        
    }

    private void NotifyTabController()
    {
    }

    public void TabExecute(int index)
    {
        // Indexes outside the action list, and null entries, are ignored without error.
        if (index < 0 || index >= ButtonActions.Count)
        {
            return;
        }

        EventDelegate evt = ButtonActions[index];
        if (evt == null)
        {
            return;
        }

        evt.Execute();
    }

    public void ReactionExecute()
    {
        if (ReactCallback != null)
        {
            ReactCallback.Execute();
        }
    }

    public int TabCount()
    {
        // A missing name list counts as zero tabs.
        if (ButtonNames == null)
        {
            return 0;
        }

        return ButtonNames.Count;
    }

    public int GetDefaultStartTabIndex()
    {
        return StartTabIndex;
    }

    public void SetDefaultStartTabIndex(int index)
    {
        // Without EnableTabHistory the start index never changes, so each visit opens the
        // inspector's tab.
        if (!EnableTabHistory)
        {
            return;
        }

        StartTabIndex = index;
    }

    public string GetTabNameByIndex(int index)
    {
        // Returns null for an index outside the name list.
        if (index < 0 || index >= ButtonNames.Count)
        {
            return null;
        }

        string name = ButtonNames[index];
        if (name == null)
        {
            return null;
        }

        return name;
    }
}
