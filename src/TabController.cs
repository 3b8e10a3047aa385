/*
 * Drives a shared row of tab buttons for whichever TabAgent is registered, reachable through the
 * static Instance set in Awake. SetTabAgent starts a coroutine that shows and labels as many tabs
 * as the agent reports, hides the rest, labels the reaction button, selects the agent's default
 * tab and runs its enter callback. A tab click reads the index from digits in the clicked object's
 * name, passes it to the agent and makes that tab the only active one. The reaction button runs
 * the agent's reaction and hides the row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;



public class TabController:MonoBehaviour
{
    public GameObject rootObject;
    public List<TabButton> TabList;
    public UIButton reactionButton;
    public static TabController Instance { get; set; }
    private TabAgent currentAgent;

    private int curTabIndex;
    public int CurTabIndex
    {
        get
        {
            return curTabIndex;
        }
        set
        {
            curTabIndex = value;
        }
    }


	void Awake()
	{
        TabController.Instance = this;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public TabAgent GetTabAgent()
    {
        return currentAgent;
    }
    public TabButton GetTabByIndex(int index)
    {
        if (index < 0 || index >= TabList.Count) return null;
        return TabList[index];
    }
    /// <summary>
    /// Toggles rootObject, whereas SetVisible toggles this component's own GameObject; the two can
    /// differ.
    /// </summary>
    public void HideTab(bool bhide)
    {
        rootObject.SetActive(!bhide);
    }
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Takes the first run of digits anywhere in the name: "Tab2" gives 2 and "Tab12x3" gives 12. A
    /// name with no digits, or a run too long for int, returns false. The index is not checked
    /// against TabList.
    /// </summary>
    public bool ParseTabIndex(string tabname,out int tabindex)
    {
        tabindex=-1;
        string pattern = @"(\d+)";
        Regex reg = new Regex(pattern);
        Match mc = reg.Match(tabname);

        if (!mc.Success)
        {
            return false;
        }
        if (!int.TryParse(mc.Groups[1].Value, out tabindex))
        {
            return false;            
        }
        return true;

        
    }
    public void OnTabClicked()
    {

        Debug.Log("OnTabClicked " + UIEventTrigger.current.name);
        int tabindex=-1;
        if (!ParseTabIndex(UIEventTrigger.current.name, out tabindex))
        {
            return;
        }
        
        // The index is stored and applied only when an agent is registered; a click with no agent
        // does nothing.
        if (currentAgent == null) return;
        CurTabIndex = tabindex;
        currentAgent.TabExecute(tabindex);
        SetTabState(tabindex);
    }
    public void OnReactionButtonClicked()
    {
        Debug.Log("OnReactionButtonClicked");
        if (currentAgent != null)
        {
            currentAgent.ReactionExecute();
        }
        // Hides the row even when no agent is set.
        HideTab(true);
    }
    public void ResetTab()
    {
        currentAgent = null;
    }
    public void SetTabLabel(int index, string stext)
    {
        if (index < 0 || index >= TabList.Count) return;
        TabList[index].SetVisible(true);
        TabList[index].SetLabel(stext);        
    }
    public void SetTabVisible(int index, bool bvisible)
    {
        if (index < 0 || index >= TabList.Count) return;
        TabList[index].SetVisible(bvisible);
    }

    public void SetTabState(int index, bool bactived)
    {
        if (index < 0 || index >= TabList.Count) return;
        TabList[index].SetState(bactived);
    }


    /// <summary>
    /// Makes index the only active tab and records it as the agent's default; index must lie inside
    /// TabList.
    /// </summary>
    public void SetTabState(int index)
    {

        for (int i = 0; i < TabList.Count; i++)
        {
            if (TabList[i].IsActived())
                TabList[i].SetState(false);
        }
        TabList[index].SetState(true);
        if (currentAgent != null)
        {
            currentAgent.SetDefaultStartTabIndex(index);
        }
    }
    
    public void SetTabAgent(TabAgent tabagent)
    {
        StartCoroutine(SetTabAgentYield(tabagent));
    }
    IEnumerator SetTabAgentYield(TabAgent tabagent)
    {
        currentAgent = tabagent;
        int tabcount = currentAgent.TabCount();
        HideTab(false);
        for (int i = 0; i < tabcount; i++)
        {            
            SetTabVisible(i, true);      
            string stext = currentAgent.GetTabNameByIndex(i);
            // A null name leaves the existing label in place while still showing the tab.
            if (stext != null)
            {
                SetTabLabel(i, stext);
            }            
        }
        for (int i = 0; i < TabList.Count; i++)
        {
            if (i >= tabcount)
            {
                SetTabVisible(i, false);
            }
        }
        UILabel reactBtnLabel = reactionButton.gameObject.GetComponentInChildren<UILabel>();
        reactBtnLabel.text = currentAgent.ReactionName;

        // The two-argument SetTabState only activates the default tab. After one frame, the
        // overload at the end clears the other tabs and shows the row again.
        SetTabState(currentAgent.GetDefaultStartTabIndex(), true);
        if (currentAgent.OnEnterCallback != null)
        currentAgent.OnEnterCallback.Execute();
        yield return null;
        HideTab(false);
        SetTabState(currentAgent.GetDefaultStartTabIndex());
    }
    /// <summary>
    /// Ignores its argument, so whichever agent is registered is cleared.
    /// </summary>
    public void RemoveTabAgent(TabAgent tabagent)
    {
        //temporarily reset by set null 
        ResetTab();
    }

    /// <summary>
    /// Needs at least three entries in TabList.
    /// </summary>
    public void PrintTabVisibleState()
    {
        Debug.Log(string.Format("tab0 {0} tab1 {1} tab2 {2}",
       TabList[0].gameObject.activeSelf,
       TabList[1].gameObject.activeSelf,
       TabList[2].gameObject.activeSelf));
    }

}
