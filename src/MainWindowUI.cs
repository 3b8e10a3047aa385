/*
 * Runs the main window's curtain transitions as coroutines: EnterStage and LeaveStage open or
 * close the main curtain, and EnterMenuStage opens the sub curtain. ChangeMenuStage disables the
 * pressed button's collider, closes the sub curtain, runs the callback while it is shut, reopens
 * it, and then re-enables every button collider.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class MainWindowUI : MonoBehaviour
{
	public CurtainAnimation curtainMain;
	public CurtainAnimation curtainSub;
    private bool FirstOnEnterStage = false;

	/// <summary>
	/// Indexed by EMainButton cast to int, so it needs an entry for every value below
	/// EMainButton.Len.
	/// </summary>
	public GameObject[] mainButtonList = new GameObject[6];

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public GameObject GetMainButton( EMainButton buttontype )
	{
		return mainButtonList[(int)buttontype];
	}

    public ShowStageShortcutUI GetShowStageShortcutUI()
    {
        // Inactive children are included; with several matches an error is logged and the first is
        // returned, and with none the [0] index throws.
        var showstageui = gameObject.GetComponentsInChildren<ShowStageShortcutUI>(true);
        if (showstageui.Length > 1)
        {
                Debug.LogError("only allow a ShowStageShortcutUI script in scene");
        }
        return showstageui[0];
	}
	
	public void EnterStage()
	{
		Debug.Log("EnterStage");
		StartCoroutine(YieldEnterStage());
	}
	
	public void LeaveStage()
	{
		Debug.Log("LeaveStage");

		StartCoroutine(YieldLeaveStage());    
		
	}
	
	IEnumerator YieldEnterStage()
	{
	Debug.Log("YieldEnterStage");
	
		yield return new WaitForSeconds(0.2f);
		
		curtainMain.Open();
		Debug.Log("curtainMain");
		
		yield return null;
	}
	
	IEnumerator YieldLeaveStage()
	{
		Debug.Log("YieldLeaveStage");
		curtainMain.Close();
		yield return null;
	}
	
	public void EnterMenuStage()
	{
		StartCoroutine(YieldEnterMenuStage());
	}

    //Utils.GeneralDelegate() called at the middle of animation
    public void ChangeMenuStage(EMainButton mainButton, Utils.GeneralDelegate callback=null)
    {
        //user can not press main button before game fully started  
        if (FirstOnEnterStage)
        {
            return;
        }

        //change menu state
        for (int i = 0; i < (int)EMainButton.Len; ++i)
        {
            if (i == (int)mainButton)
            {
                // Only the pressed button loses its collider, so it cannot be pressed again
                // mid-transition.
                mainButtonList[i].GetComponent<BoxCollider>().enabled = false;
            }
        }

		// With animTime 1f, the callback fires about 1s in and colliders return about 2s in.
		StartCoroutine(YieldChangeMenuStage(1f, callback));
	}
	
	void RecoverMenuCollider()
	{
		//recover mainbutton
		for (int i = 0; i < (int)EMainButton.Len; ++i)
		{
            // Every collider is re-enabled, not just the one ChangeMenuStage turned off.
            mainButtonList[i].GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	IEnumerator YieldEnterMenuStage()
	{
		curtainSub.Open();
		yield return null;
	}
	
	IEnumerator YieldChangeMenuStage(float animTime, Utils.GeneralDelegate callback = null)
	{
		curtainSub.Close();
		yield return new WaitForSeconds(animTime);

		//when closed, use callback() change topmenu texture
		if (callback != null)
		{
			callback();
		}
		
		curtainSub.Open();
		yield return new WaitForSeconds(animTime);
		
		RecoverMenuCollider();
        // The tutorial is notified only after the buttons are usable again.
        TutorialSystem.Instance.ProcessEvent(new TutorialLevelListLoadEvent());
	}
}
